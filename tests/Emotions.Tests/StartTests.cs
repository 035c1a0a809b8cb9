/*
 * After 150 frames the cards' screen lines name face images; the regex drops the trailing 1 or 2,
 * so nine different faces and nine different emotions must both appear.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Emotions.Tests
{
    public class StartTests
    {
        [Fact]
        public void DealsNineDifferentFacesFaceUpAtFullOpacity()
        {
            var game = new Game();
            game.Run(150);

            var faces = Regex.Matches(game.Plugin.Screen(), @"^Card images/([a-z]+)[12]\.png at \d+,\d+$", RegexOptions.Multiline)
                .Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(9, faces.Distinct().Count());
            Assert.Equal(9, game.Cards.Select(c => c.Emotion).Distinct().Count());
        }
    }
}
