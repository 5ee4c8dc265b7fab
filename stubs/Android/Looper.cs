// Stand-in for Android's main looper (Android.OS.Looper, Handler): one thread with a queue of
// messages, due now or at a time, and a SynchronizationContext that posts to it, as Android's UI
// thread. The launcher starts it with Looper.StartMainLooper() (a dedicated thread) or with
// Looper.PrepareMainLooper() + Looper.Loop() (on the calling thread); Quit() stops it.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public sealed class Looper
    {
        static Looper main;
        readonly List<(DateTime due, long seq, Action action)> queue = new List<(DateTime, long, Action)>();
        long seq;
        bool quitting;
        Thread thread;
        readonly ManualResetEventSlim stopped = new ManualResetEventSlim(false);

        public static Looper MainLooper => main;

        /// <summary>Raised (on the looper thread) with an exception a message threw; it is also logged as [crash].</summary>
        public static event Action<Exception> UnhandledException;

        public Thread Thread => thread;
        public bool IsCurrentThread => Thread.CurrentThread == thread;

        /// <summary>Makes the calling thread the main looper's thread; Loop() then runs it.</summary>
        public static Looper PrepareMainLooper()
        {
            if (main != null && !main.quitting) throw new InvalidOperationException("The main Looper has already been prepared.");
            main = new Looper { thread = Thread.CurrentThread };
            return main;
        }

        /// <summary>Runs the main looper's messages on the calling thread until Quit().</summary>
        public static void Loop() => main.Run();

        /// <summary>Starts the main looper on its own thread ("main") and returns it; it runs until Quit().</summary>
        public static Looper StartMainLooper()
        {
            var looper = new Looper();
            var ready = new ManualResetEventSlim(false);
            var t = new Thread(() => { looper.thread = Thread.CurrentThread; main = looper; ready.Set(); looper.Run(); })
            { Name = "main", IsBackground = true };
            t.Start();
            ready.Wait();
            return looper;
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action next = null;
                lock (queue)
                {
                    while (next == null)
                    {
                        if (quitting) { stopped.Set(); return; }
                        var now = DateTime.UtcNow;
                        int at = -1;
                        for (int i = 0; i < queue.Count; i++)
                            if (at < 0 || queue[i].due < queue[at].due || (queue[i].due == queue[at].due && queue[i].seq < queue[at].seq)) at = i;
                        if (at >= 0 && queue[at].due <= now) { next = queue[at].action; queue.RemoveAt(at); }
                        else if (at >= 0) Monitor.Wait(queue, queue[at].due - now > TimeSpan.FromSeconds(1) ? TimeSpan.FromSeconds(1) : queue[at].due - now);
                        else Monitor.Wait(queue);
                    }
                }
                try { next(); }
                catch (Exception ex)
                {
                    HostUser.HostLog.Write("crash", ex.ToString());
                    UnhandledException?.Invoke(ex);
                }
            }
        }

        /// <summary>Stops the looper after the message it is running; later messages are dropped.</summary>
        public void Quit()
        {
            lock (queue) { quitting = true; queue.Clear(); Monitor.PulseAll(queue); }
            if (main == this) main = null;
        }

        /// <summary>Waits until the looper has stopped.</summary>
        public bool Join(TimeSpan timeout) => stopped.Wait(timeout);

        internal object Post(Action action, DateTime dueUtc)
        {
            lock (queue)
            {
                var item = (dueUtc, seq++, action);
                queue.Add(item);
                Monitor.PulseAll(queue);
                return item.Item2;
            }
        }

        internal void Remove(object token)
        {
            lock (queue) queue.RemoveAll(m => Equals(m.seq, token));
        }

        public void Post(Action action) => Post(action, DateTime.MinValue);
        public void PostDelayed(Action action, long delayMillis) => Post(action, DateTime.UtcNow.AddMilliseconds(delayMillis));

        /// <summary>Runs the function on the looper and gives its result.</summary>
        public Task<T> RunAsync<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { tcs.SetResult(func()); } catch (Exception ex) { tcs.SetException(ex); } });
            return tcs.Task;
        }

        public Task RunAsync(Action action) => RunAsync(() => { action(); return true; });

        /// <summary>Completes once no message is due now (delayed ones, such as timers, may remain).</summary>
        public async Task WhenIdle()
        {
            while (true)
            {
                await RunAsync(() => { });
                lock (queue)
                    if (!queue.Exists(m => m.due <= DateTime.UtcNow)) return;
            }
        }
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;
        public LooperSynchronizationContext(Looper looper) { this.looper = looper; }
        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread) d(state);
            else looper.RunAsync(() => d(state)).GetAwaiter().GetResult();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper) { this.looper = looper ?? Looper.MainLooper; }

        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.Post(action, DateTime.UtcNow.AddMilliseconds(delayMillis));
            return true;
        }

    }
}
