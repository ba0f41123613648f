/*
 * Tests system helpers: license checks against a license file that doesn't exist, single-instance
 * detection by name, and HardArborter's cancellation of a worker task. It also covers the
 * sequential awaiting of async event handlers, and DnsCheck against a dnsmasq process started on a
 * loopback address. Names and paths are made unique per test, so runs don't see each other's
 * license files or instances.
 */
using System.Diagnostics;
using Pelranix.Components.Extensions.Classes;
using Pelranix.Components.Extensions.Classes.Licensing;
using Pelranix.Components.Extensions.Events;
using Pelranix.Components.Extensions.Helpers;
using Xunit;

namespace Zalridex.Tests.Extensions
{
	public class SystemTests
	{
		/// <summary>
		/// Each access builds a new path inside a fresh random folder, so the file doesn't exist.
		/// </summary>
		private static string MissingLicenseFile => Path.Combine(Path.GetTempPath(), "zx-" + Guid.NewGuid().ToString("N"), "license.dat");

		[Fact]
		public async Task License_WithoutLicenseFile_IsRefused()
		{
			var license = new License(licenseFilePath: MissingLicenseFile);

			Assert.False(license.CheckLicense());
			// run outside xunit's context, which would wait for the (endless) async void timeout
			await Task.Run(() => license.CheckLicenseAndThrowIfInvalid(Timeout.Infinite));
			// With an infinite timeout the call returns without throwing and leaves IsValid false.
			Assert.False(license.IsValid);
		}

		[Fact]
		public void License_SetIsValidAfterTimeout_TurnsFalse()
		{
			var license = new License(licenseFilePath: MissingLicenseFile);

			// In SetIsValidAfterTimeout mode the license counts as valid at first and turns
			// invalid after the 200 ms timeout; SpinUntil allows up to 3 s for that.
			license.CheckLicenseAndThrowIfInvalid(200, License.Mode.SetIsValidAfterTimeout);

			Assert.True(license.IsValid);
			Assert.True(SpinWait.SpinUntil(() => !license.IsValid, TimeSpan.FromSeconds(3)));
		}

		[Fact]
		public void PrevendMultiStart_SecondInstanceSeesTheFirst()
		{
			string name = "zx-single-" + Guid.NewGuid().ToString("N");
			// Each query builds a new instance on a separate thread and reports whether it saw
			// another instance running.
			bool OtherInstance()
			{
				bool running = false;
				var thread = new Thread(() => running = new PrevendMultiStart(name).OtherInstanceRunning);
				thread.Start();
				thread.Join();
				return running;
			}

			var first = new PrevendMultiStart(name);
			Assert.False(first.OtherInstanceRunning);
			Assert.True(OtherInstance());
			// Once the first instance is disposed, a new instance no longer sees it.
			first.Dispose();
			Assert.False(OtherInstance());
		}

		[Fact]
		public async Task HardArborter_CancelStopsTheWorker()
		{
			using var started = new ManualResetEventSlim();
			bool sawCancel = false;
			// The worker signals that it has started, then waits up to 5 s for the token;
			// sawCancel is true only if cancellation arrives within that time.
			using var arborter = new HardArborter("worker", token =>
			{
				started.Set();
				sawCancel = token.WaitHandle.WaitOne(TimeSpan.FromSeconds(5));
				return Task.CompletedTask;
			}, CancellationToken.None, TaskCreationOptions.LongRunning);

			Task worker = arborter.StartTask();
			Assert.True(started.Wait(TimeSpan.FromSeconds(2)));
			var watch = Stopwatch.StartNew();
			// The call is given 2 s. The elapsed time staying below that shows the worker stopped
			// through its token and not at the limit.
			await arborter.CancelAndAbortWorkerTaskAsync(TimeSpan.FromSeconds(2));

			Assert.True(sawCancel);
			Assert.True(worker.IsCompleted);
			Assert.True(watch.Elapsed < TimeSpan.FromSeconds(2));

			// an async worker has finished only when its awaited work has ended
			bool ended = false;
			using var asyncArborter = new HardArborter("async worker", async token => { await Task.Delay(200); ended = true; }, CancellationToken.None, TaskCreationOptions.None);
			await asyncArborter.StartTask();
			Assert.True(ended);
		}

		[Fact]
		public async Task AsyncEvents_AreAwaitedInTurn()
		{
			var log = new List<string>();
			// The first handler finishes after a delay and the second at once, so the log order
			// shows the second runs only after the first has been awaited.
			AsyncEventHandler<EventArgs> handlers = async (s, e) => { await Task.Delay(50); log.Add("first"); };
			handlers += (s, e) => { log.Add("second"); return Task.CompletedTask; };

			await handlers.InvokeWithAwait(this, EventArgs.Empty);

			Assert.Equal(new[] { "first", "second" }, log);
		}

		[Fact]
		public void DnsCheck_AgainstLocalDnsServer()
		{
			const string server = "127.0.0.53";
			var dnsmasq = Process.Start(new ProcessStartInfo("dnsmasq",
				$"-k -C /dev/null --no-resolv --no-hosts --pid-file= --log-facility=- --bind-interfaces --listen-address={server} --port=53 --local=/test/ --host-record=grill.test,127.0.0.9")
			{ RedirectStandardError = true, UseShellExecute = false });
			try
			{
				// Reads stderr until the startup line, so the checks don't run before the server
				// listens; false comes back if the stream ends first.
				var ready = Task.Run(() => { while (dnsmasq.StandardError.ReadLine() is string l) { if (l.Contains("started")) return true; } return false; });
				Assert.True(ready.Wait(TimeSpan.FromSeconds(5)) && ready.Result, "dnsmasq did not start");

				// A successful lookup must carry the mapped address in its output.
				Assert.Equal(DnsCheck.ResultEnum.Successful, DnsCheck.Check(server, "grill.test", 3000, out var output));
				Assert.Contains("127.0.0.9", output.ToString());
				// A name the server doesn't know gives Failure, and "-debug" as the name gives
				// Error.
				Assert.Equal(DnsCheck.ResultEnum.Failure, DnsCheck.Check(server, "oven{0}.test", 3000));
				Assert.Equal(DnsCheck.ResultEnum.Error, DnsCheck.Check(server, "-debug", 3000));
			}
			finally
			{
				// Killing the process in finally frees the address and port even when an assertion
				// fails.
				dnsmasq.Kill();
				dnsmasq.WaitForExit();
			}
		}
	}
}
