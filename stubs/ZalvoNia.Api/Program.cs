// Stands in for the app's backend: runs the API stand-in alone (dotnet run --project stubs/ZalvoNia.Api [--urls URL]),
// by default on http://127.0.0.1:5080, until Ctrl+C.
using System;
using System.Threading.Tasks;

namespace ZalvoNia.Api
{
    internal static class Program
    {
        public static async Task Main(string[] args)
        {
            var url = "http://127.0.0.1:5080";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                    url = args[i + 1];
                else if (args[i].StartsWith("--urls="))
                    url = args[i].Substring("--urls=".Length);
            }

            // Only the first address of a semicolon-separated --urls list is served, although
            // ASP.NET Core accepts several.
            var server = await ApiServer.StartAsync(url.Split(';')[0]);
            Console.WriteLine($"ZalvoNia API stand-in listening on {server.Url} (API {server.Url}/api/v3.0, region {server.Url}/api/v1.0). Ctrl+C stops it.");

            var stopped = new TaskCompletionSource();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.TrySetResult();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.TrySetResult();
            await stopped.Task;
            await server.StopAsync();
        }
    }
}
