using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using FormsHost;

// The app, TraceX and Xamarin.Forms keep process-wide state (levels, trace files, the current
// application): the test classes run one after the other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Zalridex.Tests
{
    internal static class TestPlatform
    {
        // One phone platform for the whole test run, started before any test, as the app's host
        // does; preferences go to a folder of the run's own.
        [ModuleInitializer]
        internal static void Start()
        {
            string preferences = Path.Combine(Path.GetTempPath(), "zalridex-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(preferences);
            Environment.SetEnvironmentVariable("ZALRIDEX_PREFERENCES", preferences);
            HostPlatform.Init();
        }

        /// <summary>Waits up to the timeout for the condition, checked on the main thread.</summary>
        internal static bool WaitFor(Func<bool> condition, double seconds)
        {
            var loop = HostPlatform.Init();
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (loop.Invoke(condition)) return true;
                Thread.Sleep(20);
            }
            return loop.Invoke(condition);
        }

        /// <summary>The trace lines written while the action runs.</summary>
        internal static List<string> Traced(Action action)
        {
            var listener = new LineListener();
            Trace.Listeners.Add(listener);
            try { action(); }
            finally { Trace.Listeners.Remove(listener); }
            return listener.Lines.ToList();
        }

        private sealed class LineListener : TraceListener
        {
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) => Lines.Enqueue(message);
        }
    }
}
