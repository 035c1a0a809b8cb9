using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Emotions;
using Silverlight;
using Xunit;

// The stand-in runtime is one per process, as the plug-in is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Emotions.Tests
{
    /// <summary>The game as the plug-in's part starts it, at 1440 x 900, with what the tests look at.</summary>
    sealed class Game
    {
        public readonly App App = new App();
        public readonly Plugin Plugin;

        public Game() { Plugin = new Plugin(App, 1440, 900); }

        public Canvas Canvas => (Canvas)((UserControl)App.RootVisual).Content;
        public List<Card> Cards => Canvas.Children.OfType<Card>().ToList();
        public Word Word => Canvas.Children.OfType<Word>().Single();
        public FireFly FireFly => Canvas.Children.OfType<FireFly>().Single();
        public List<string> Sounds => Plugin.PlayingSounds.ToList();
        public Card CardOf(Word.enEmotion emotion) => Cards.Single(c => c.Emotion == emotion);

        /// <summary>The word has risen, nothing moves and no sparkle is left over the cards.</summary>
        public bool Settled => !Word.IsMovingUp && !Word.IsFadingOut && !FireFly.IsFlyingToLocation
            && Cards.All(c => !c.IsFlipping && !c.IsShaking && c.GoodToGo) && !Canvas.Children.Any(c => c.GetType() == typeof(Helper.Sprite));

        public void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Plugin.Frame();
        }

        public void RunUntil(Func<bool> done, int most = 1500)
        {
            int frames = 0;
            do Plugin.Frame(); while (!done() && ++frames < most);
            Assert.True(done(), "not reached in " + most + " frames");
        }

        public void Click(Card card) => Plugin.Click(card.PosX + 109, card.PosY + 87);

        /// <summary>The card's line in the plug-in's screen text.</summary>
        public string LineOf(Card card) =>
            Plugin.Screen().Split('\n').Single(l => l.StartsWith("Card ") && l.Contains(" at " + card.PosX + "," + card.PosY));

        /// <summary>Clicks the card of the word until a bingo, returning the emotions asked on the way.</summary>
        public List<Word.enEmotion> PlayToBingo()
        {
            var asked = new List<Word.enEmotion>();
            while (true)
            {
                RunUntil(() => Settled || Word.Emotion == Word.enEmotion.bingo);
                if (Word.Emotion == Word.enEmotion.bingo) return asked;
                asked.Add(Word.Emotion);
                Click(CardOf(Word.Emotion));
                RunUntil(() => CardOf(asked.Last()).IsFlipped);
            }
        }
    }
}
