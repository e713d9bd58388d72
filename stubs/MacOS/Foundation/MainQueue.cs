// Stand-in for macOS's main run loop (Foundation/AppKit): one queue of work for the main thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Foundation
{
    /// <summary>
    /// The main thread's queue. While <c>NSApplication.Main</c> runs its loop, work posted from
    /// any thread runs on the main thread in order; before the loop starts and after it ends
    /// (unit tests, start-up) posted work runs at once on the caller's thread.
    /// Repeating timers run from the loop too, but do not count as work when the loop waits
    /// for the queue to fall idle between commands.
    /// </summary>
    internal static class MainQueue
    {
        static readonly object Gate = new object();
        static readonly Queue<Action> Work = new Queue<Action>();
        static readonly List<NSTimer> Timers = new List<NSTimer>();
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static Thread mainThread;
        static volatile bool running;
        static long lastWorkTicks;
        static int pendingAsyncOperations;

        /// <summary>True on the main thread, and on any thread while no main thread is known yet.</summary>
        internal static bool IsMainThread => mainThread == null || Thread.CurrentThread == mainThread;

        internal static void SetMainThread(Thread thread)
        {
            mainThread = thread;
        }

        internal static void Start()
        {
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext());
            lastWorkTicks = Clock.ElapsedMilliseconds;
            running = true;
        }

        internal static void Stop()
        {
            running = false;
            // Whatever was still queued runs now, as the loop is gone.
            while (TryDequeue(out var action))
            {
                RunSafely(action, "queued work");
            }
        }

        /// <summary>Queues an action for the main thread (or runs it now when no loop runs).</summary>
        internal static void Post(Action action)
        {
            if (action == null)
            {
                return;
            }

            if (!running)
            {
                action();
                return;
            }

            lock (Gate)
            {
                Work.Enqueue(action);
                Monitor.PulseAll(Gate);
            }
        }

        /// <summary>Runs an action on the main thread and waits for it.</summary>
        internal static void Invoke(Action action)
        {
            if (action == null)
            {
                return;
            }

            if (!running || Thread.CurrentThread == mainThread)
            {
                action();
                return;
            }

            Exception failure = null;
            using (var done = new ManualResetEventSlim(false))
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception exception) { failure = exception; }
                    finally { done.Set(); }
                });
                done.Wait();
            }

            if (failure != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        internal static void AddTimer(NSTimer timer)
        {
            lock (Gate)
            {
                Timers.Add(timer);
                Monitor.PulseAll(Gate);
            }
        }

        internal static void RemoveTimer(NSTimer timer)
        {
            lock (Gate)
            {
                Timers.Remove(timer);
            }
        }

        internal static double Now => Clock.Elapsed.TotalSeconds;

        /// <summary>Wakes the loop (new input, termination).</summary>
        internal static void Wake()
        {
            lock (Gate)
            {
                Monitor.PulseAll(Gate);
            }
        }

        static bool TryDequeue(out Action action)
        {
            lock (Gate)
            {
                if (Work.Count > 0)
                {
                    action = Work.Dequeue();
                    return true;
                }
            }

            action = null;
            return false;
        }

        /// <summary>
        /// Runs queued work and due timers on the main thread; returns true if it ran queued work.
        /// </summary>
        internal static bool RunOnce()
        {
            RunDueTimers();

            if (TryDequeue(out var action))
            {
                RunSafely(action, "queued work");
                Interlocked.Exchange(ref lastWorkTicks, Clock.ElapsedMilliseconds);
                return true;
            }

            return false;
        }

        /// <summary>Marks that the main thread did work now (a command ran).</summary>
        internal static void Touch()
        {
            Interlocked.Exchange(ref lastWorkTicks, Clock.ElapsedMilliseconds);
        }

        /// <summary>Milliseconds since the main thread last ran queued work or a command.</summary>
        internal static long IdleMilliseconds => Clock.ElapsedMilliseconds - Interlocked.Read(ref lastWorkTicks);

        /// <summary>async void methods started on the main thread and not yet finished.</summary>
        internal static int PendingAsyncOperations => Volatile.Read(ref pendingAsyncOperations);

        /// <summary>Sleeps until work is queued, a timer is due, or the time runs out.</summary>
        internal static void WaitForWork(int maximumMilliseconds)
        {
            lock (Gate)
            {
                if (Work.Count > 0)
                {
                    return;
                }

                var wait = maximumMilliseconds;
                var now = Now;
                foreach (var timer in Timers)
                {
                    var due = (int)Math.Ceiling((timer.NextFire - now) * 1000);
                    wait = Math.Min(wait, Math.Max(0, due));
                }

                if (wait > 0)
                {
                    Monitor.Wait(Gate, wait);
                }
            }
        }

        static void RunDueTimers()
        {
            List<NSTimer> due = null;
            var now = Now;
            lock (Gate)
            {
                foreach (var timer in Timers)
                {
                    if (timer.NextFire <= now)
                    {
                        (due ??= new List<NSTimer>()).Add(timer);
                    }
                }
            }

            if (due == null)
            {
                return;
            }

            foreach (var timer in due)
            {
                timer.FireFromLoop(now);
            }
        }

        /// <summary>
        /// Here an exception from queued work is printed and the loop goes on. On macOS an
        /// unhandled managed exception ends the app.
        /// </summary>
        internal static void RunSafely(Action action, string what)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                ReportException(what, exception);
            }
        }

        internal static void ReportException(string what, Exception exception)
        {
            if (exception is System.Reflection.TargetInvocationException { InnerException: { } inner })
            {
                exception = inner;
            }

            Console.Out.WriteLine($"exception in {what}: {exception.GetType().Name}: {exception.Message}");
            Console.Error.WriteLine(exception);
            Console.Out.Flush();
        }

        /// <summary>Brings await continuations back to the main thread, as on macOS, and counts async void work.</summary>
        sealed class MainSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) =>
                MainQueue.Post(() => callback(state));

            public override void Send(SendOrPostCallback callback, object state) =>
                MainQueue.Invoke(() => callback(state));

            public override void OperationStarted() => Interlocked.Increment(ref pendingAsyncOperations);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref pendingAsyncOperations);
                Wake();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
