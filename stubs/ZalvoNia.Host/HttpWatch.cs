// Stand-in for the Android platform head: counts the app's HTTP requests in flight and notes when the last one
// answered (System.Net.Http's diagnostic events), so that the screen knows the app is still waiting for the network.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ZalvoNia.Host
{
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static HttpWatch _instance;
        private static int _inFlight;
        private static long _lastAnswer;

        public static int InFlight => Volatile.Read(ref _inFlight);

        /// <summary>
        /// When the last request answered off the main thread ended (Stopwatch ticks): its response is read and then
        /// posted to the main queue.
        /// </summary>
        public static long LastAnswer => Volatile.Read(ref _lastAnswer);

        public static void Start()
        {
            if (Interlocked.CompareExchange(ref _instance, new HttpWatch(), null) == null)
                DiagnosticListener.AllListeners.Subscribe(_instance);
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref _inFlight);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                // A response answered on the main thread is handed on there; one answered elsewhere is posted to it.
                if (!(SynchronizationContext.Current is MainQueue))
                    Volatile.Write(ref _lastAnswer, Stopwatch.GetTimestamp());
                Interlocked.Decrement(ref _inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
