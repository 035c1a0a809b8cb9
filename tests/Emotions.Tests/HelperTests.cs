/*
 * Checks the Helper classes inside a running game: Sound playback as the plug-in reports it,
 * VectorShape colours, size and turning through its template parts, and the box hit test shared by
 * Sprite and VectorShape. Each sound test makes its own Game, whose Canvas holds the sound and
 * whose frames move it on, so play, stop and loop show in Sounds only after a Run.
 */
using System;
using System.Windows.Media;
using Helper;
using Xunit;

namespace Emotions.Tests
{
    public class HelperTests
    {
        /// <summary>A VectorShape that shows its template's parts, as a subclass may.</summary>
        class Shape : VectorShape
        {
            public Shape(enShape shape) : base(40, 20, 0, 0, shape) { }
            public Shape(string pathData) : base(40, 20, 0, 0, enShape.rectangle, pathData) { }
            /// <summary>
            /// Takes the first template part found, ellipse, then rectangle, then path, so one
            /// property serves every shape kind.
            /// </summary>
            public System.Windows.Shapes.Shape Part => (System.Windows.Shapes.Shape)(GetTemplateChild("VectorEllipse")
                ?? GetTemplateChild("VectorRectangle") ?? GetTemplateChild("VectorPath"));
            /// <summary>
            /// Read with ?. below because the circle is expected to have no such part.
            /// </summary>
            public RotateTransform Turn => (RotateTransform)GetTemplateChild("VectorPathTransform");
        }

        [Fact]
        public void SoundPlaysFromTheStartAndStops()
        {
            var game = new Game();
            var sound = new Sound("sounds/bingo.mp3", game.Canvas);
            game.Run(2);
            sound.Play();
            game.Run(30);
            Assert.Contains("sounds/bingo.mp3", game.Sounds);

            sound.Play();
            game.Run(1);
            // Playing again restarts from the beginning: one frame later the position is between 1
            // and 50 ms, not the 30 frames already played.
            Assert.InRange(sound.GetMediaElement().Position.TotalMilliseconds, 1, 50);

            sound.Stop();
            game.Run(1);
            Assert.False(sound.IsPlaying);
            Assert.DoesNotContain("sounds/bingo.mp3", game.Sounds);
        }

        [Fact]
        public void SoundInTheBackgroundLoopsAtItsLoopTimeUntilStopped()
        {
            var game = new Game();
            var sound = new Sound("sounds/bingo.mp3", game.Canvas);
            game.Run(1);
            sound.PlayInBackGround(1000);
            game.Run(24 * 5);
            Assert.True(sound.IsPlaying);
            Assert.Contains("sounds/bingo.mp3", game.Sounds);
            // After 120 frames the sound still plays, yet its position stays within the 1000 ms
            // loop time.
            Assert.InRange(sound.GetMediaElement().Position.TotalMilliseconds, 0, 1000);

            sound.Stop();
            game.Run(1);
            Assert.DoesNotContain("sounds/bingo.mp3", game.Sounds);
        }

        [Theory]
        [InlineData("circle")]
        [InlineData("rectangle")]
        [InlineData("path")]
        public void VectorShapeTakesColoursThicknessSizeAndTurns(string kind)
        {
            var shape = kind == "path" ? new Shape("M 0,0 L 10,0 L 5,10 Z") : new Shape(Enum.Parse<VectorShape.enShape>(kind));
            shape.FillColor = Color.FromArgb(255, 255, 221, 86);
            shape.StrokeColor = Colors.White;
            shape.StrokeThickness = 3;
            shape.setWidth(50);
            shape.setHeight(30);

            // FromArgb(255, 255, 221, 86) has green 221 and white has red 255; size, fill, stroke
            // and thickness all land on the drawn part.
            Assert.Equal((50.0, 30.0), (shape.Part.Width, shape.Part.Height));
            Assert.Equal(221, ((SolidColorBrush)shape.Part.Fill).Color.G);
            Assert.Equal(255, ((SolidColorBrush)shape.Part.Stroke).Color.R);
            Assert.Equal(3, shape.Part.StrokeThickness);
            shape.Rotate(30);
            // Only rectangle and path turn; for the circle both Angle reads are null.
            Assert.Equal(kind == "circle" ? null : 30, shape.Turn?.Angle);
            shape.ResetRotate();
            Assert.Equal(kind == "circle" ? null : 0, shape.Turn?.Angle);
        }

        /// <summary>Against a 40 x 20 box at 0,0: overlapping, edges touching, inside, around, apart.</summary>
        [Theory]
        [InlineData(30, 10, 20, 20, true)]
        [InlineData(40, 20, 10, 10, true)]
        [InlineData(5, 5, 10, 10, true)]
        [InlineData(-10, -10, 100, 100, true)]
        [InlineData(50, 0, 10, 10, false)]
        [InlineData(0, 25, 10, 10, false)]
        public void SpriteAndVectorShapeIntersect(int left, int top, int width, int height, bool hit)
        {
            // Against the box spanning 0..40 by 0..20, a 10 x 10 box at 40,20 only touches its
            // corner and still counts, while one at 50,0 or at 0,25 lies clear of it.
            var other = new Sprite(width, height, left, top, "images/ffspec.png");
            var sprite = new Sprite(40, 20, 0, 0, "images/ffspec.png");
            var shape = new Shape(VectorShape.enShape.rectangle);
            // These earlier calls mean the LastIntersectSprite checks below need each later call
            // to replace what was left before, with null on a miss.
            sprite.IntersectsWith(sprite);
            shape.IntersectsWith(sprite);

            Assert.Equal(hit, sprite.IntersectsWith(other));
            Assert.Equal(hit, shape.IntersectsWith(other));
            Assert.Same(hit ? other : null, sprite.LastIntersectSprite);
            Assert.Same(hit ? other : null, shape.LastIntersectSprite);
        }
    }
}
