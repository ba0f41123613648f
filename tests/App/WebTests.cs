/*
 * Runs the app and WebDemoConnector against the fixture's grill web service, and reads the
 * service's state directly over HTTP to compare it with what the app shows and sends. All tests
 * share one fixture and service, so any test that changes a device's visibility, nominal
 * temperature or switched-on state puts it back in a finally block. The expected texts depend on
 * the seed values. Service and Device query the service synchronously. Until polls conditions on
 * the service, while m_App.WaitFor is used for conditions on the screen.
 */
using System.Globalization;
using System.Net.Http;
using System.Text.Json;
using Bravelio.Applications.Zalridex.Code.WebApi;
using FormsHost;
using Microsoft.AppCenter.Crashes;
using Xunit;

namespace Zalridex.Tests.App
{
    /// <summary>Web grills (A3, A5 web): the app and WebDemoConnector against the fixture's grill web service (default seed, after a device without serial number whose fetch fails).</summary>
    [Collection("App")]
    public class WebTests
    {
        /// <summary>
        /// One client serves every test of the class; Service blocks on its result.
        /// </summary>
        private static readonly HttpClient s_Http = new HttpClient();
        private readonly AppFixture m_App;

        public WebTests(AppFixture app) { m_App = app; }

        /// <summary>Calls the service directly and returns its JSON answer.</summary>
        private JsonElement Service(string call) =>
            JsonDocument.Parse(s_Http.GetStringAsync(m_App.ServiceAddress + "api/zalridex/" + call).Result).RootElement;

        /// <summary>
        /// Returns the service's JSON for one serial number, whose TemperatureNominal and
        /// SwitchedOn properties the tests read.
        /// </summary>
        private JsonElement Device(string serial) => Service("getdevice?serialnumber=" + serial);

        /// <summary>Polls the service (off the main thread) up to 5 s for the condition.</summary>
        private static bool Until(Func<bool> condition)
        {
            // The condition is checked once more after the loop, so a condition that turned true
            // during the last sleep still counts. False comes back only if the condition stays
            // false for about 5 s.
            var end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end) Thread.Sleep(50);
            return condition();
        }

        [Fact]
        public void Overview_ListsVisibleWebDevicesWithData_AndDropsOneMadeInvisible()
        {
            m_App.Loop.Invoke(() => m_App.App.ShowDeviceOverview());
            Assert.True(m_App.WaitFor(() => Screen.Show().Contains("WEB000000001") && Screen.Show().Contains("WEB000000002")));
            string screen = m_App.Loop.Invoke(Screen.Show);
            // Each row shows the seed's name, state, source, serial number and temperatures; the
            // third seeded serial number must not be listed.
            Assert.Contains("LowBro | Online | Web | S/N | WEB000000001 | Strom Ein | Heizung Ein | Soll 80° | Ist 77° | Beef 42°", screen);
            Assert.Contains("Tab | Online | Web | S/N | WEB000000002 | Strom Aus | Heizung Aus | Soll 20° | Ist 18° | Beef 18°", screen);
            Assert.DoesNotContain("WEB000000003", screen);

            // Visibility is restored in finally, so later tests still find WEB000000002 even when
            // an assertion here fails.
            try
            {
                Service("setvisible?serialnumber=WEB000000002&visible=false");
                Assert.True(m_App.WaitFor(() => !Screen.Show().Contains("WEB000000002")));
                Assert.Contains("WEB000000001", m_App.Loop.Invoke(Screen.Show));
            }
            finally
            {
                Service("setvisible?serialnumber=WEB000000002&visible=true");
            }
            // Waits until the row is back, so other tests start from the full overview.
            Assert.True(m_App.WaitFor(() => Screen.Show().Contains("WEB000000002")));
        }

        [Fact]
        public void ControllerPage_WebGrill_UpDownChangeServiceNominal_OnOffTogglesItsState()
        {
            var devices = m_App.App.ZalridexDeviceManager.Devices;
            // The device list is read under a lock on the list itself; this waits until the
            // manager has picked up the web grill.
            Assert.True(m_App.WaitFor(() => { lock (devices) return devices.Any(d => d.SerialNumber == "WEB000000001"); }));
            // The service's nominal value before any change; the finally block sets it back.
            double nominal = Device("WEB000000001").GetProperty("TemperatureNominal").GetDouble();
            try
            {
                m_App.Loop.Invoke(() => { lock (devices) m_App.App.ShowDeviceDetails(devices.First(d => d.SerialNumber == "WEB000000001")); });
                // Up then Down: with the seed's nominal 80 the service goes to 81 and back to 80,
                // and the screen shows "Soll 81°" and then "Soll 80°".
                foreach (var (button, expected) in new[] { ("m_BtnTempUp", nominal + 1), ("m_BtnTempDown", nominal) })
                {
                    m_App.Loop.Invoke(() => Screen.Tap(button));
                    // Until checks the value the service received, then WaitFor checks the
                    // displayed value, so both the sent and the shown temperature are verified.
                    Assert.True(Until(() => Device("WEB000000001").GetProperty("TemperatureNominal").GetDouble() == expected));
                    Assert.True(m_App.WaitFor(() => Screen.Show().Contains($"Soll {expected}°")));
                }
                // The seed has the grill switched on, so the first tap turns it off
                // ("Ausgeschaltet") and the second turns it back on (the green on/off image).
                foreach (bool on in new[] { false, true })
                {
                    m_App.Loop.Invoke(() => Screen.Tap("m_BtnOnOff"));
                    Assert.True(Until(() => Device("WEB000000001").GetProperty("SwitchedOn").GetBoolean() == on));
                    Assert.True(m_App.WaitFor(() => Screen.Show().Contains(on ? "ButtonOnOff-green.png" : "Ausgeschaltet")));
                }
            }
            finally
            {
                // Invariant culture keeps a dot as decimal point in the query, whatever the test
                // machine's culture.
                Service($"settemperatur?serialnumber=WEB000000001&temperature={nominal.ToString(CultureInfo.InvariantCulture)}");
                Service("setswitchedon?serialnumber=WEB000000001&switchedon=true");
                // Leaves the app on the overview for the next test.
                m_App.Loop.Invoke(() => m_App.App.ShowDeviceOverview());
            }
        }

        [Fact]
        public async Task Connector_SendsNumbersWithDotWhateverTheCulture_AndTheSwitchedOnState()
        {
            var connector = new WebDemoConnector();
            var culture = CultureInfo.CurrentCulture;
            // German culture writes 72.5 as "72,5", so the value the service stores shows whether
            // the connector formats numbers with the current culture.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                // SetTemperatur returns the temperature, which must come back as 72.5.
                Assert.Equal(72.5, await connector.SetTemperatur("WEB000000002", 72.5));
                Assert.Equal(72.5, Device("WEB000000002").GetProperty("TemperatureNominal").GetDouble());
                foreach (bool on in new[] { true, false })
                {
                    await connector.SetSwitchedOn("WEB000000002", on);
                    Assert.Equal(on, Service("getswitchedon?serialnumber=WEB000000002").GetBoolean());
                }
            }
            finally
            {
                // Restores the culture and the seed values of WEB000000002 (nominal 20, switched
                // off), which the overview test expects.
                CultureInfo.CurrentCulture = culture;
                Service("settemperatur?serialnumber=WEB000000002&temperature=20");
                Service("setswitchedon?serialnumber=WEB000000002&switchedon=false");
            }
        }

        [Fact]
        public async Task Connector_RefusedCall_GivesDefaultAndIsTraced()
        {
            // Counts the errors before the calls, so only those added by this test are examined.
            int before = Crashes.Errors.Count;
            // No service listens at this address, so every call fails with HttpRequestException.
            // ServiceAddress is static, which is why finally restores it.
            WebDemoConnector.ServiceAddress = "http://127.0.0.1:1/";
            try
            {
                var connector = new WebDemoConnector();
                // A failing function call returns null instead of throwing.
                Assert.Null(await connector.GetSerialNumbers());
                Assert.Null(await connector.ToggleSwitchedOn("WEB000000001"));
                await connector.SetSwitchedOn("WEB000000001", true);
            }
            finally
            {
                WebDemoConnector.ServiceAddress = m_App.ServiceAddress;
            }
            var traced = Crashes.Errors.Skip(before).Where(e => e.Properties?["Category"] == nameof(WebDemoConnector)).ToArray();
            // Two function calls and one action give two SecureFunction entries and one
            // SecureAction entry, in call order.
            Assert.Equal(new[] { "SecureFunction", "SecureFunction", "SecureAction" }, traced.Select(e => e.Properties["Message"]));
            Assert.All(traced, e => Assert.IsType<HttpRequestException>(e.Exception));
        }

        [Fact]
        public async Task Connector_EmptySerialNumber_Throws()
        {
            var connector = new WebDemoConnector();
            // Empty, whitespace and null serial numbers are each refused with ArgumentException by
            // every connector call checked here.
            await Assert.ThrowsAsync<ArgumentException>(() => connector.GetDevice(""));
            await Assert.ThrowsAsync<ArgumentException>(() => connector.SetTemperatur(" ", 80));
            await Assert.ThrowsAsync<ArgumentException>(() => connector.ChangeTemperatur(null, 1));
            await Assert.ThrowsAsync<ArgumentException>(() => connector.SetSwitchedOn("", true));
            await Assert.ThrowsAsync<ArgumentException>(() => connector.ToggleSwitchedOn(""));
            await Assert.ThrowsAsync<ArgumentException>(() => connector.GetSwitchedOn(""));
        }
    }
}
