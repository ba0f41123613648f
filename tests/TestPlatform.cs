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
    }
}
