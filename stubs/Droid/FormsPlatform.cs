// Stand-in for the Android host: Xamarin.Forms' platform services (what Forms.Init sets on Android),
// with the main thread as a queue that the host's thread runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Droid
{
    /// <summary>
    /// The thread that creates this object is the main (UI) thread. BeginInvokeOnMainThread, timers
    /// and await continuations of UI code queue their work; the host runs it with RunPending.
    /// </summary>
    public class FormsPlatform : IPlatformServices
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly HashSet<Timer> timers = new HashSet<Timer>();
        private readonly int mainThreadId = Environment.CurrentManagedThreadId;
        private readonly MainThreadContext context;

        public FormsPlatform()
        {
            context = new MainThreadContext(this);
        }

        public bool IsInvokeRequired
        {
            get { return Environment.CurrentManagedThreadId != mainThreadId; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public OSAppTheme RequestedTheme
        {
            // Always Light here, whereas on Android the theme follows the UI mode of the device's
            // configuration.
            get { return OSAppTheme.Light; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            // Here the action is only queued and runs when the host calls RunPending, whereas on
            // Android the main looper runs it by itself.
            queue.Add(action);
        }

        /// <summary>
        /// Runs on the main thread as it does on Android: with a synchronization context, so that an
        /// await in UI code comes back to this thread.
        /// </summary>
        public void RunOnMain(Action action)
        {
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        /// <summary>
        /// Runs one queued action, waiting for one up to timeoutMs; false when none came.
        /// </summary>
        public bool RunPending(int timeoutMs)
        {
            Action action;
            if (!queue.TryTake(out action, timeoutMs))
                return false;
            RunOnMain(action);
            return true;
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (timers)
                    {
                        timers.Remove(timer);
                        timer.Dispose();
                    }
            }));
            lock (timers)
                timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void StopTimers()
        {
            lock (timers)
            {
                foreach (Timer timer in timers)
                    timer.Dispose();
                timers.Clear();
            }
        }

        /// <summary>
        /// Android's sizes in scaled pixels.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
            }
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public Ticker CreateTicker()
        {
            return new QueueTicker(this);
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public Color GetNamedColor(string name)
        {
            // Every name gives Color.Default here, whereas Android maps the named platform colours
            // to their system values.
            return Color.Default;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Always 0 by 0 here, whereas Android measures the view through its native renderer.
            return new SizeRequest(new Size(0, 0));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Throws here, whereas Android downloads the stream over HTTP.
            throw new NotSupportedException("No images by address on this host.");
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("No isolated storage on this host.");
        }

        public void OpenUriAction(Uri uri)
        {
            // Throws here, whereas Android opens the address with a view intent.
            throw new NotSupportedException("No browser on this host.");
        }

        public void QuitApplication()
        {
        }

        private class MainThreadContext : SynchronizationContext
        {
            private readonly FormsPlatform platform;

            public MainThreadContext(FormsPlatform platform)
            {
                this.platform = platform;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                platform.BeginInvokeOnMainThread(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (!platform.IsInvokeRequired)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    platform.BeginInvokeOnMainThread(() => { d(state); done.Set(); });
                    done.Wait();
                }
            }
        }

        private class QueueTicker : Ticker
        {
            private readonly FormsPlatform platform;
            private Timer timer;

            public QueueTicker(FormsPlatform platform)
            {
                this.platform = platform;
            }

            protected override void EnableTimer()
            {
                // A plain 16 ms timer whose ticks go through the main-thread queue, whereas
                // Android drives the ticker from the system's animation frames.
                timer = new Timer(_ => platform.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>
    /// Application needs the platform's system resources (styles); there are none here.
    /// </summary>
    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty here, whereas on Android it holds the Device.Styles entries built from the
            // theme.
            return new ResourceDictionary();
        }
    }
}
