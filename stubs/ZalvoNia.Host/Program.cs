// Stand-in for the Android platform head: the start command. It starts the app on its text screen, prints the
// screen, then runs one command per line of standard input (printing the screen after each, and again whenever
// it changes while idle) until `quit` or the end of the input. Options: --data DIR (the data folder), --sensor face
// (the phone's sensor is a face sensor, not a fingerprint reader).
using System;
using System.Collections.Concurrent;
using System.Threading;
using Plugin.Fingerprint.Abstractions;

namespace ZalvoNia.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataDir = null;
            var sensor = AuthenticationType.Fingerprint;
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data")
                    dataDir = args[i + 1];
                else if (args[i] == "--sensor" && args[i + 1] == "face")
                    sensor = AuthenticationType.Face;
            }

            var screen = Screen.Start(dataDir, sensor);
            var shown = screen.Text;
            Console.WriteLine(shown);
            Console.WriteLine($"({Screen.Commands})");

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!screen.HasQuit)
            {
                if (lines.TryTake(out var line, 500))
                {
                    if (Console.IsInputRedirected)
                        Console.WriteLine("> " + line);
                    shown = screen.Run(line);
                    if (!screen.HasQuit)
                        Console.WriteLine(Environment.NewLine + shown);
                }
                else if (lines.IsCompleted)
                    break;
                else if (screen.Text is string text && text != shown)
                    Console.WriteLine(Environment.NewLine + (shown = text));
            }
            screen.Stop();
        }
    }
}
