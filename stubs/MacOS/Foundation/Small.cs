// Stand-in for macOS Foundation (Xamarin.Mac binding): small classes, only what DraneTo calls.
using System;
using System.Threading;

namespace Foundation
{
    public class NSCoder : NSObject
    {
    }

    public class NSNotification : NSObject
    {
        internal NSNotification(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class NSThread : NSObject
    {
        readonly Thread thread;

        NSThread(Thread thread)
        {
            this.thread = thread;
        }

        public static NSThread Current => new NSThread(Thread.CurrentThread);

        /// <summary>
        /// Read on any thread but the one it wraps, this gives false even for the main thread,
        /// unlike Foundation.
        /// </summary>
        public bool IsMainThread => thread == Thread.CurrentThread ? MainQueue.IsMainThread : false;
    }

    public class NSUrl : NSObject
    {
        public NSUrl(string urlString)
        {
            AbsoluteString = urlString ?? throw new ArgumentNullException(nameof(urlString));
        }

        public string AbsoluteString { get; }

        public override string ToString() => AbsoluteString;
    }
}
