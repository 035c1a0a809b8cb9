/*
 * Drives the banner, resizing and error reporting through the Plugin as a browser page would, each
 * test starting once the first word has settled. The banner is found as the VectorShape tagged
 * dropback, and its text as the only TextBlock, whose Tag holds the time the banner came.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Helper;
using Xunit;

namespace Emotions.Tests
{
    public class PageTests
    {
        static VectorShape Banner(Game game) => game.Canvas.Children.OfType<VectorShape>().Single(v => (string)v.Tag == "dropback");
        static TextBlock BannerText(Game game) => game.Canvas.Children.OfType<TextBlock>().Single();

        [Fact]
        public void BannerDropsInStaysAndGoesBackUpEightSecondsAfterItCameForGood()
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            game.Run(30);
            // Thirty frames after settling the banner has dropped to -5, with its text 2 from the
            // top.
            Assert.Equal(-5, Banner(game).PosY);
            Assert.Equal(2.0, BannerText(game).GetValue(Canvas.TopProperty));

            // Setting the Tag 8.5 s back passes the eight seconds without waiting, so 40 frames
            // raise the banner to -45.
            BannerText(game).Tag = DateTime.Now.AddSeconds(-8.5);
            game.Run(40);
            Assert.Equal(-45, Banner(game).PosY);

            // Frames held back until a minute and a second after it came: it goes on up and stays up.
            BannerText(game).Tag = DateTime.Now.AddSeconds(-61);
            game.Run(100);
            Assert.Equal(-100, Banner(game).PosY);
        }

        [Fact]
        public void ClickOnTheBannerTurnsFullScreenOnAndHidesTheBannerForGood()
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            // x 450, y 9 falls on the banner at the top.
            game.Plugin.Click(450, 9);
            game.Run(30);

            Assert.True(game.App.Host.Content.IsFullScreen);
            Assert.Equal(Visibility.Collapsed, Banner(game).Visibility);
            Assert.Equal(Visibility.Collapsed, BannerText(game).Visibility);
            // Collapsed text leaves no TextBlock line in the screen text.
            Assert.DoesNotContain("TextBlock", game.Plugin.Screen());
        }

        [Fact]
        public void ResizeScalesTheCanvasAndAClickLandsOnTheCardUnderTheScaledPoint()
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            game.Plugin.Resize(1080, 450);
            // Going from 1440 x 900 to 1080 x 450 gives 1080/1440 = 0.75 across and 450/900 = 0.5
            // down, so the click is given at the card's scaled centre.
            Assert.Contains("scale 0.75 x 0.5", game.Plugin.Screen());

            Card right = game.CardOf(game.Word.Emotion);
            game.Plugin.Click((right.PosX + 109) * 0.75, (right.PosY + 87) * 0.5);
            game.RunUntil(() => right.IsFlipped);
        }

        [Fact]
        public void AnErrorIsHandledReportedToThePageEscapedAndTheGameRunsOn()
        {
            var game = new Game();
            game.RunUntil(() => game.Settled);
            Card right = game.CardOf(game.Word.Emotion);
            var page = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(page);
            try
            {
                // A card that no page handler joined: clicking it throws out of Card's own code.
                new Card(1200, 600, game.Canvas);
                // Aims at the new card, 100 right and 80 below its corner.
                game.Plugin.Click(1300, 680);
                game.Run(1);
                Assert.Contains("page: throw new Error(\"Unhandled Error in Silverlight Application Object reference not set", page.ToString());

                EventHandler fault = null;
                // The handler takes itself off before throwing, so it throws once over the two
                // frames.
                fault = (sender, e) => { CompositionTarget.Rendering -= fault; throw new InvalidOperationException("a \"b\" c:\\d\ne"); };
                CompositionTarget.Rendering += fault;
                game.Run(2);
                // In the reported text a double quote becomes a single quote, a backslash is
                // doubled and the newline is written as backslash n, keeping the message on one
                // line.
                Assert.Contains(@"Unhandled Error in Silverlight Application a 'b' c:\\d\ne", page.ToString());
                // Exactly two lines reach the page, one per error.
                Assert.Equal(2, page.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
            }
            finally
            {
                Console.SetOut(console);
            }

            // With both errors handled, the right card still flips.
            game.Click(right);
            game.RunUntil(() => right.IsFlipped);
        }
    }
}
