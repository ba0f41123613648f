// Stand-in for the phone platform that Xamarin.Forms runs on (there is no renderer for Linux):
// a main thread with its own queue and SynchronizationContext, timers, the platform services,
// device info and system resources that Xamarin.Forms asks the platform for.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// <summary>The main thread: runs the posted work items one after the other.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> m_Queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread m_Thread;

        public MainLoop()
        {
            m_Thread = new Thread(Run) { IsBackground = true, Name = "main" };
            m_Thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == m_Thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            if (!m_Queue.IsAddingCompleted)
                m_Queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ => { try { done.SetResult(func()); } catch (Exception ex) { done.SetException(ex); } }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        public void Quit() => m_Queue.CompleteAdding();

        public void WaitForQuit() => m_Thread.Join();

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (d, state) in m_Queue.GetConsumingEnumerable())
            {
                // An exception in a work item is printed and the loop goes on, whereas an
                // unhandled exception on Android's main thread ends the app.
                try { d(state); }
                catch (Exception ex) { Console.WriteLine("[host] unhandled exception on the main thread: " + ex); }
            }
        }
    }

    /// <summary>The platform services Xamarin.Forms calls through Device.</summary>
    public sealed class HostPlatformServices : IPlatformServices
    {
        private readonly MainLoop m_Loop;

        public HostPlatformServices(MainLoop loop) { m_Loop = loop; }

        public bool IsInvokeRequired => !m_Loop.IsMainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => m_Loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new HostTicker(m_Loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Always 0 x 0 here, while the Android platform measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        /// <summary>
        /// Throws here, while Android gives the app an isolated storage file.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the host");
        /// <summary>
        /// Only printed here, while Android opens the address in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[host] open address: " + uri);
        public void QuitApplication() => m_Loop.Quit();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => m_Loop.Post(__ =>
            {
                if (!callback()) timer.Dispose();
                else timer.Change(interval, Timeout.InfiniteTimeSpan);
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>Animation ticker: signals on the main thread about 60 times a second.</summary>
    public sealed class HostTicker : Ticker
    {
        private readonly MainLoop m_Loop;
        private Timer m_Timer;

        public HostTicker(MainLoop loop) { m_Loop = loop; }

        protected override void EnableTimer() => m_Timer = new Timer(_ => m_Loop.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer()
        {
            m_Timer?.Dispose();
            m_Timer = null;
        }
    }

    /// <summary>A phone screen of 360 x 640 at scale 3.</summary>
    public sealed class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed screen here, while Android reports the device's own display size and density.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>The platform's system styles: none.</summary>
    public sealed class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public static class HostPlatform
    {
        private static MainLoop s_Loop;

        /// <summary>Starts the main thread and hands Xamarin.Forms its platform (once per process).</summary>
        public static MainLoop Init()
        {
            if (s_Loop != null) return s_Loop;
            s_Loop = new MainLoop();
            s_Loop.Invoke(() =>
            {
                Device.PlatformServices = new HostPlatformServices(s_Loop);
                Device.Info = new HostDeviceInfo();
                DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            });
            return s_Loop;
        }
    }
}
