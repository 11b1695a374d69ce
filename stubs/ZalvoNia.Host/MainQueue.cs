// Stand-in for the Android platform head: the main (UI) thread with its message queue (the Looper)
// and the SynchronizationContext that brings async continuations back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ZalvoNia.Host
{
    public class MainQueue : SynchronizationContext
    {
        #region Fields

        private readonly object _lock = new object();
        private readonly Queue<Action> _actions = new Queue<Action>();
        private readonly Thread _thread;
        private bool _running = true;
        private bool _executing;
        private int _operations;
        private long _lastActivity = Environment.TickCount64;
        private long _lastPost;

        #endregion

        public MainQueue()
        {
            _thread = new Thread(Loop) { Name = "main", IsBackground = true };
            _thread.Start();
        }

        #region Properties

        public bool IsMainThread => Thread.CurrentThread == _thread;

        /// <summary>Async void methods started on the main thread and not finished yet.</summary>
        public int Operations => Volatile.Read(ref _operations);

        /// <summary>When an action was last queued (Stopwatch ticks).</summary>
        public long LastPost => Volatile.Read(ref _lastPost);

        /// <summary>Called with each exception that escapes a queued action.</summary>
        public Action<Exception> Crashed { get; set; }

        /// <summary>Runs on the main thread each time the queue has drained (the next pass of the looper).</summary>
        public Action Idle { get; set; }

        #endregion

        #region SynchronizationContext

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
                d(state);
            else
                Invoke(() => d(state));
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override SynchronizationContext CreateCopy() => this;

        #endregion

        #region Queue

        public void Enqueue(Action action)
        {
            lock (_lock)
            {
                _actions.Enqueue(action);
                _lastActivity = Environment.TickCount64;
                _lastPost = Stopwatch.GetTimestamp();
                Monitor.Pulse(_lock);
            }
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsMainThread)
                return function();
            if (!_running)
                throw new InvalidOperationException("The main thread has stopped.");

            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Enqueue(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
            return result;
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>
        /// True when nothing is queued or running and nothing has run for the given time.
        /// </summary>
        public bool IsQuietFor(int milliseconds)
        {
            lock (_lock)
                return _actions.Count == 0 && !_executing && Environment.TickCount64 - _lastActivity >= milliseconds;
        }

        public void Stop()
        {
            lock (_lock)
            {
                _running = false;
                Monitor.Pulse(_lock);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    while (_running && _actions.Count == 0)
                        Monitor.Wait(_lock);
                    if (!_running)
                        return;
                    action = _actions.Dequeue();
                    _executing = true;
                }
                Execute(action);
                bool drained;
                lock (_lock)
                    drained = _actions.Count == 0;
                if (drained && Idle != null)
                    Execute(Idle);
                lock (_lock)
                {
                    _executing = false;
                    _lastActivity = Environment.TickCount64;
                }
            }
        }

        private void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Crashed?.Invoke(e);
            }
        }

        #endregion
    }
}
