using System;
using System.Threading;
using Xamarin.Forms;

namespace ObveRia.Util
{
    /// <summary>
    /// A timer on the UI thread that calls back after the interval, once or (repeat) every
    /// interval, until stopped. Start after Stop begins a new interval.
    /// </summary>
    public class MyTimer
    {
        private readonly TimeSpan timespan;
        private readonly Action callback;
        private readonly bool repeat;
        private CancellationTokenSource cancellation;

        public MyTimer(TimeSpan timespan, Action callback, bool repeat)
        {
            this.timespan = timespan;
            this.callback = callback;
            this.repeat = repeat;
        }

        public void Start()
        {
            CancellationTokenSource cts = cancellation = new CancellationTokenSource();
            Device.StartTimer(timespan, () =>
            {
                if (cts.IsCancellationRequested)
                    return false;
                callback();
                return repeat;
            });
        }

        public void Stop()
        {
            cancellation?.Cancel();
        }
    }
}
