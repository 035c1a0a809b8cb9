// Stand-in for the browser page that hosts the Silverlight plug-in: the start of the game. It makes the App,
// starts it at 1440 x 900 and reads commands from standard input: tick N, click X Y, size W H, show, quit.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Silverlight;

var app = new Emotions.App();
var plugin = new Plugin(app, 1440, 900);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    double Number(int index) => double.Parse(words[index], CultureInfo.InvariantCulture);
    switch (words[0])
    {
        case "tick":
            // Paced at MaxFrameRate, as the plug-in renders.
            var clock = Stopwatch.StartNew();
            for (int frame = 1; frame <= Number(1); frame++)
            {
                plugin.Frame();
                int due = (int)(frame * 1000.0 / app.Host.Settings.MaxFrameRate - clock.ElapsedMilliseconds);
                if (due > 0) Thread.Sleep(due);
            }
            break;
        case "click":
            plugin.Click(Number(1), Number(2));
            break;
        case "size":
            plugin.Resize(Number(1), Number(2));
            break;
        case "show":
            Console.Write(plugin.Screen());
            break;
        case "quit":
            plugin.Quit();
            return;
        default:
            Console.Error.WriteLine("commands: tick N, click X Y, size W H, show, quit");
            break;
    }
}
plugin.Quit();
