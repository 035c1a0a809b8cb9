/*
 * Plays single rounds and whole bingos through Game and checks what the player sees and hears: the
 * word, card and firefly motion, the sounds and the screen text. The right card is always the one
 * whose Emotion matches the word, and most tests wait for the game to settle before clicking.
 */
using System.Linq;
using System.Windows.Media;
using Xunit;

namespace Emotions.Tests
{
    public class RoundTests
    {
        /// <summary>
        /// The sound that asks for an emotion is named from the enum member.
        /// </summary>
        static string FindSound(Word.enEmotion emotion) => "sounds/find" + emotion + ".mp3";
        static readonly string[] Praise = { "sounds/youfoundit.mp3", "sounds/YouMatchedItYea.mp3", "sounds/GreatMatchingYouDidIt.mp3" };

        [Fact]
        public void WordRisesNamesItsEmotionAndAClickNamesItAgain()
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            Assert.Equal(400, game.Word.PosY);
            Assert.Contains(FindSound(game.Word.Emotion), game.Sounds);

            game.RunUntil(() => game.Sounds.Count == 0);
            // Waiting for silence first shows that this click on the word, 200 right and 39 down,
            // plays the find sound again.
            game.Plugin.Click(game.Word.PosX + 200, game.Word.PosY + 39);
            game.Run(2);
            Assert.Contains(FindSound(game.Word.Emotion), game.Sounds);
        }

        [Fact]
        public void WrongCardShakesTheRightOneUntilLevelAndPlaysTryAgain()
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            Card right = game.CardOf(game.Word.Emotion);

            game.Click(game.Cards.First(c => c != right));
            game.Run(2);
            Assert.True(right.IsShaking);
            Assert.Contains("sounds/tryagain.mp3", game.Sounds);

            game.RunUntil(() => !right.IsShaking);
            // Once the shaking stops the right card's screen line has no tilt, so it ends level.
            Assert.DoesNotContain("tilt", game.LineOf(right));
            Assert.All(game.Cards, c => Assert.False(c.IsFlipped || c.IsFlipping));
        }

        [Fact]
        public void RightCardPraisesFliesTheFireflyTurnsAndTheNextWordRises()
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            Word.enEmotion asked = game.Word.Emotion;
            Card right = game.CardOf(asked);

            game.Click(right);
            game.Run(3);
            Assert.Contains(game.Sounds, Praise.Contains);
            // The exact type test picks out a plain Sprite, the sparkle, and not a subclass.
            Assert.Contains(game.Canvas.Children.OfType<Helper.Sprite>(), s => s.GetType() == typeof(Helper.Sprite));
            game.RunUntil(() => !game.FireFly.IsFlyingToLocation);
            // The firefly's point 15,30 from its corner ends within 6 of the card's centre, 109,87
            // from its corner.
            Assert.InRange(game.FireFly.PosX + 15 - (right.PosX + 109), -6, 6);
            Assert.InRange(game.FireFly.PosY + 30 - (right.PosY + 87), -6, 6);

            game.RunUntil(() => right.IsFlipped && !right.IsFlipping);
            Assert.StartsWith("Card images/cardback.png", game.LineOf(right));
            game.RunUntil(() => game.Word.IsFadingOut);
            game.RunUntil(() => game.Settled);
            Assert.NotEqual(asked, game.Word.Emotion);
            // Only the card just matched is turned, and the next word asks for a different
            // emotion.
            Assert.Equal(1, game.Cards.Count(c => c.IsFlipped));

            // Back where it flew to, the firefly hovers up and down.
            var heights = Enumerable.Range(0, 30).Select(_ => { game.Run(1); return game.FireFly.PosY; }).ToList();
            Assert.InRange(heights.Max() - heights.Min(), 5, 12);

            // So does one placed below the top after it was made.
            var placed = new FireFly();
            game.Canvas.Children.Add(placed);
            placed.PosY = 300;
            // DoFly is called directly, without frames, on a firefly moved to 300 after it was
            // added.
            heights = Enumerable.Range(0, 30).Select(_ => { placed.DoFly(); return placed.PosY; }).ToList();
            Assert.InRange(heights.Max() - heights.Min(), 5, 12);
        }

        [Fact]
        public void ClicksWhileTheWordRisesOrTheFireflyFliesOrOnATurnedCardDoNothing()
        {
            var game = new Game();
            // Waits for the rising word to go above PosY 900, the plug-in's height, with every
            // card ready.
            game.RunUntil(() => game.Word.IsMovingUp && game.Cards.All(c => c.GoodToGo) && game.Word.PosY < 900);
            game.Click(game.CardOf(game.Word.Emotion));
            game.Run(1);
            Assert.False(game.FireFly.IsFlyingToLocation);
            Assert.Empty(game.Sounds);

            game.RunUntil(() => game.Settled);
            Card turned = game.CardOf(game.Word.Emotion);
            game.Click(turned);
            game.Run(2);
            // Two frames after the right click the card is turning, and a wrong click now plays no
            // try again.
            game.Click(game.Cards.First(c => c != turned && c.Emotion != game.Word.Emotion));
            game.Run(1);
            Assert.DoesNotContain("sounds/tryagain.mp3", game.Sounds);

            game.RunUntil(() => game.Settled);
            // Clicking the card already turned neither flies the firefly, plays try again nor
            // shakes any card.
            game.Click(turned);
            game.Run(1);
            Assert.False(game.FireFly.IsFlyingToLocation);
            Assert.DoesNotContain("sounds/tryagain.mp3", game.Sounds);
            Assert.All(game.Cards, c => Assert.False(c.IsShaking));
        }

        [Fact]
        public void BingoSpinsTheLineFliesTheFireflyFadesTheCardsAndDealsANewGrid()
        {
            var game = new Game();
            var asked = game.PlayToBingo();
            // No emotion is asked twice on the way to a bingo.
            Assert.Equal(asked.Count, asked.Distinct().Count());
            var line = game.Cards.Where(c => c.HasBingo).ToList();
            Assert.Equal(3, line.Count);
            Assert.All(line, c => Assert.True(c.IsFlipped));

            game.RunUntil(() => game.Sounds.Contains("sounds/bingo.mp3"));
            game.Run(5);
            // A non-zero RotationY on each line card's PlaneProjection shows the spin.
            Assert.All(line, c => Assert.NotEqual(0, ((PlaneProjection)c.Projection).RotationY));
            game.RunUntil(() => game.FireFly.PosX > 900);
            var oldCards = game.Cards;
            // The old cards fade until their opacity passes below zero, and none of them is in the
            // new grid.
            game.RunUntil(() => oldCards.All(c => c.CardOpacity < 0));

            game.RunUntil(() => game.Settled);
            Assert.Equal(9, game.Cards.Select(c => c.Emotion).Distinct().Count());
            Assert.Empty(game.Cards.Intersect(oldCards));
            Assert.NotEqual(Word.enEmotion.bingo, game.Word.Emotion);
        }

        /// <summary>Each row, column and diagonal, and five turned cards with no line among them.</summary>
        [Theory]
        [InlineData("11 12 13", true)]
        [InlineData("21 22 23", true)]
        [InlineData("31 32 33", true)]
        [InlineData("11 21 31", true)]
        [InlineData("12 22 32", true)]
        [InlineData("13 23 33", true)]
        [InlineData("11 22 33", true)]
        [InlineData("13 22 31", true)]
        [InlineData("11 13 21 32 33", false)]
        public void BingoOnlyOnAFullLine(string turned, bool bingo)
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            // Each card's Row and Col joined, as 11 to 33, is looked for in the turned list;
            // IsFlipped is set directly, with no click.
            var cards = game.Cards.Where(c => turned.Contains(c.Row + "" + c.Col)).ToList();
            cards.ForEach(c => c.IsFlipped = true);
            game.Run(2);
            // The last case, 11 13 21 32 33, leaves every row, column and diagonal one card short,
            // so there is no bingo.
            Assert.Equal(bingo, game.Word.Emotion == Word.enEmotion.bingo);
            // Both lists are filtered from Cards, so on a bingo they hold the same cards in the
            // same order.
            Assert.Equal(bingo ? cards : new System.Collections.Generic.List<Card>(), game.Cards.Where(c => c.HasBingo).ToList());
        }
    }
}
