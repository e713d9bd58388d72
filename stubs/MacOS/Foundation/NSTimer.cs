// Stand-in for macOS Foundation NSTimer (Xamarin.Mac binding): only what DraneTo calls.
using System;

namespace Foundation
{
    /// <summary>A timer that fires on the main loop.</summary>
    public class NSTimer : NSObject
    {
        readonly double interval;
        readonly bool repeats;
        readonly Action<NSTimer> action;
        bool valid = true;

        internal double NextFire { get; private set; }

        NSTimer(double seconds, bool repeats, Action<NSTimer> action)
        {
            // Intervals at or below zero become 1 ms in this stub; Foundation's NSTimer uses 0.1
            // ms (0.0001 s) for them instead.
            interval = Math.Max(seconds, 0.001);
            this.repeats = repeats;
            this.action = action;
            NextFire = MainQueue.Now + interval;
            MainQueue.AddTimer(this);
        }

        public static NSTimer CreateRepeatingScheduledTimer(double seconds, Action<NSTimer> block) =>
            new NSTimer(seconds, true, block);

        public void Invalidate()
        {
            valid = false;
            MainQueue.RemoveTimer(this);
        }

        internal void FireFromLoop(double now)
        {
            if (!valid)
            {
                return;
            }

            if (repeats)
            {
                NextFire = Math.Max(NextFire + interval, now);
            }

            MainQueue.RunSafely(() => action?.Invoke(this), "timer");
        }

        protected override void Dispose(bool disposing)
        {
            Invalidate();
            base.Dispose(disposing);
        }
    }
}
