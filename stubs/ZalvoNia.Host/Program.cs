// Stand-in for the Android platform head: the start command. It starts the app on its text screen, prints the
// screen, then runs one command per line of standard input (printing the screen after each, and again whenever
// it changes while idle) until `quit` or the end of the input. Option: --data DIR (the data folder).
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ZalvoNia.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataDir = null;
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data")
                    dataDir = args[i + 1];
            }

            var screen = Screen.Start(dataDir);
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
