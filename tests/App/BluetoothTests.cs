using System.Text.RegularExpressions;
using Bravelio.Applications.Zalridex.Code;
using Bravelio.Applications.Zalridex.Code.Bluetooth;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Bravelio.Applications.Zalridex.Windows;
using FormsHost;
using Plugin.BluetoothLE;
using Xamarin.Essentials;
using Xunit;

namespace Zalridex.Tests.App
{
    /// <summary>Stand-in grill 1 found, listed, controlled and watched by the app (jobs A2, A4-A7, A10).</summary>
    [Collection("App")]
    public class BluetoothTests : IDisposable
    {
        /// <summary>
        /// Text of the no-connection panel; the out-of-range test waits for it to appear and then
        /// to go away.
        /// </summary>
        private const string NoConnection = "Keine Verbindung zum Gerät";
        private readonly AppFixture m_App;

        /// <summary>
        /// xUnit passes in the one AppFixture shared by the "App" collection, and tests in one
        /// collection do not run in parallel, so all tests here see the same app and grill.
        /// </summary>
        public BluetoothTests(AppFixture app) { m_App = app; }

        /// <summary>
        /// Fetched again on each access rather than kept in a field.
        /// </summary>
        private static StandInGrill Grill => StandInGrills.Get(1);
        private BluetoothConnector Connector => m_App.App.ZalridexDeviceManager.BluetoothConnector;
        /// <summary>
        /// These helpers run the screen, sound-player and app calls on the main loop and hand the
        /// result back to the test thread.
        /// </summary>
        private string Show() => m_App.Loop.Invoke(Screen.Show);
        private string Tap(string target) => m_App.Loop.Invoke(() => Screen.Tap(target));
        private bool Playing() => m_App.Loop.Invoke(() => Soundplayer.Default.IsPlaying);
        private void Open(ZalridexDeviceBluetooth device) => m_App.Loop.Invoke(() => m_App.App.ShowDeviceDetails(device));

        /// <summary>The app's device for grill 1, once the manager lists it.</summary>
        private ZalridexDeviceBluetooth Device()
        {
            // Matches by Guid against the grill's Uuid, not by serial; the wait of up to 15 s
            // covers the time before the manager lists the grill.
            ZalridexDeviceBluetooth Find() => m_App.App.ZalridexDeviceManager.OfType<ZalridexDeviceBluetooth>().FirstOrDefault(d => d.Guid == Grill.Uuid);
            Assert.True(m_App.WaitFor(() => Find() != null, 15));
            return Find();
        }

        /// <summary>The messages of the debug list under this caption, top row first.</summary>
        private static List<string> Rows(string screen, string caption) =>
            screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => l != caption).Skip(1)
                .TakeWhile(l => Regex.IsMatch(l, @"^\d+\)")).Select(l => l[(l.LastIndexOf(" | ") + 3)..]).ToList();

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so this runs after
        /// every test. Core -20 is below the probe threshold checked in
        /// Replies_RaisedToMinus20_ProbeOnlyAboveMinus10, so the list row shows Beef 0°.
        /// </summary>
        public void Dispose()
        {
            m_App.Loop.Invoke(() => m_App.App.ShowDeviceOverview());
            var grill = Grill;
            grill.InRange = true;
            grill.Core = -20;
            grill.Current = 25;
            grill.Nominal = 80;
            grill.SwitchedOn = true;
        }

        [Fact]
        public void List_ShowsGrillWithSerialFromItsId()
        {
            m_App.Loop.Invoke(() => m_App.App.ShowDeviceOverview());
            var device = Device();

            // The serial number is the last 12 characters of the Uuid's string form, for example
            // "123456789abc" for a Uuid ending in -123456789abc.
            Assert.Equal(Grill.Uuid.ToString()[^12..], device.SerialNumber);
            // The expected values are the ones Dispose sets: nominal 80, current 25, and no probe
            // reading.
            Assert.True(m_App.WaitFor(() => Regex.IsMatch(Screen.Show(),
                $@"\d\) \w+ \| Online \| Bluetooth \| S/N \| {device.SerialNumber} \| Strom Ein \| Heizung Aus \| Soll 80° \| Ist 25° \| Beef 0° \| letzter Kontakt: \| \d")));
        }

        [Fact]
        public void SelectRow_OpensControllerWithThatGrill()
        {
            var device = Device();
            string screen = m_App.Loop.Invoke(() =>
            {
                m_App.App.ShowDeviceOverview();
                // The row number is the text before ")" in the row carrying this serial, and
                // Screen.Select takes that number.
                var row = Screen.Show().Split('\n').Select(l => l.Trim()).First(l => l.Contains("Bluetooth | S/N | " + device.SerialNumber));
                Screen.Select(int.Parse(row[..row.IndexOf(')')]));
                return Screen.Show();
            });

            Assert.Same(device, m_App.App.CurrentDetailsDevice);
            // The side-drawer page's current content must be the Details tab.
            Assert.Equal(TabPageType.Details, m_App.Loop.Invoke(() => ((MainPageWithSideDrawer)m_App.App.MainPage).CurrentContent.TabPageType));
            Assert.Contains("Controller", screen);
            Assert.Contains("S/N " + device.SerialNumber, screen);
        }

        [Fact]
        public async Task Controller_UpDownHoldAndOnOff_ReachTheGrill()
        {
            var device = Device();
            Open(device);
            // Nominal 80 comes from Dispose's reset, so the +1/-1 checks below start from a known
            // value.
            Assert.True(m_App.WaitFor(() => device.TemperatureNominal == 80));
            // Only commands received after this count belong to this test.
            int seen = Grill.Received.Length;

            Tap("m_BtnTempUp");
            Assert.True(m_App.WaitFor(() => Grill.Nominal == 81 && device.TemperatureNominal == 81));
            Tap("m_BtnTempDown");
            Assert.True(m_App.WaitFor(() => Grill.Nominal == 80 && device.TemperatureNominal == 80));
            // Held: repeats +1 after 0.5 s, +2 after 1 s (each step is sent from the thread pool).
            List<int> Steps()
            {
                // The set values sent since 'seen' include the two taps (81, 80); the differences
                // start at the tap-down value, so with SS values 81, 80, 81, 82, 84 this gives 1,
                // 1, 2.
                var set = Grill.Received.Skip(seen).Where(l => l.StartsWith("SS")).Select(l => int.Parse(l[2..])).ToList();
                return set.Skip(1).Zip(set.Skip(2), (a, b) => b - a).ToList();
            }
            m_App.Loop.Invoke(() => Screen.Press("m_BtnTempUp", true));
            // Holding goes on until a +2 step has been sent, for up to 3 s; the first held step
            // must be +1.
            Assert.True(m_App.WaitFor(() => Steps().Contains(2), 3));
            m_App.Loop.Invoke(() => Screen.Press("m_BtnTempUp", false));
            Assert.Equal(1, Steps()[0]);
            Thread.Sleep(300);

            Tap("m_BtnOnOff");
            Assert.True(m_App.WaitFor(() => !Grill.SwitchedOn));
            string off = Show();
            Assert.Contains("[m_BtnOnOff ButtonOnOff.png]", off);
            Assert.Contains("Ausgeschaltet", off);
            // While switched off, the up button is shown disabled and at opacity 0.2.
            Assert.Contains("[m_BtnTempUp Up.png] (disabled)  (opacity 0.2)", off);
            Tap("m_BtnOnOff");
            Assert.True(m_App.WaitFor(() => Grill.SwitchedOn));
            Assert.Contains("[m_BtnOnOff ButtonOnOff-green.png]", Show());
            // Exactly one OF followed by one ON reached the grill during this test.
            Assert.Equal(new[] { "OF", "ON" }, Grill.Received.Skip(seen).Where(l => l == "ON" || l == "OF"));
            // Sends 80 through the device so the grill and the device are both back at the nominal
            // the later tests expect.
            await device.SetNominalHeatingTemperature(80);
        }

        [Fact]
        public async Task BeefTarget_KeptPerSerial_AlarmArmsBelowTargetFiresAfter4sMutes()
        {
            var device = Device();
            Grill.Core = 40;
            Open(device);
            await device.UpdateByBluetooth();
            // The probe counts as present once the polled core reads 40.
            Assert.True(m_App.WaitFor(() => device.BeefSensorExists && device.TemperatureBeef == 40));

            // up, up, down: the target is saved under the serial and restored when the Controller opens.
            double target = device.TemperatureBeefNominal + 1;
            Tap("m_BtnTempBeefNominalUp");
            Tap("m_BtnTempBeefNominalUp");
            Tap("m_BtnTempBeefNominalDown");
            // The target is stored under the device's serial number; the Preferences stub keeps it
            // in a file.
            Assert.Equal(target, Preferences.Get("BeefNominal-" + device.SerialNumber, 0d));
            // Changing the value in memory and then reopening shows that the value comes back from
            // the saved preference.
            m_App.Loop.Invoke(() => device.TemperatureBeefNominal = 50);
            Open(device);
            Assert.Equal(target, device.TemperatureBeefNominal);
            Assert.Contains($"Ziel {target}°", Show());

            // Armed (white) while the core is below the target; a tap disarms (grey), another arms.
            Assert.Contains("m_BtnAlarm alarm-icon4-white", Show());
            Tap("m_BtnAlarm");
            Assert.Contains("m_BtnAlarm alarm-icon4-grey", Show());
            Tap("m_BtnAlarm");
            // Arming time, used to tell the 4 s grace period apart from the alarm.
            var armed = DateTime.Now;
            Assert.Contains("m_BtnAlarm alarm-icon4-white", Show());

            // The target reached within 4 s of arming: no alarm yet.
            Grill.Core = (int)target;
            await device.UpdateByBluetooth();
            Assert.True(m_App.WaitFor(() => device.TemperatureBeef == target));
            Assert.False(Playing());
            // Sleeps until 4.1 s after arming; Math.Max keeps the argument at zero or above,
            // because Thread.Sleep throws on negative values other than -1.
            Thread.Sleep(Math.Max(0, (int)(armed.AddSeconds(4.1) - DateTime.Now).TotalMilliseconds));
            Grill.Core = (int)target + 1;
            await device.UpdateByBluetooth();
            // Core above the target after 4 s: the sound plays and the icon turns red, then shows
            // white again within 1 s.
            Assert.True(m_App.WaitFor(() => Soundplayer.Default.IsPlaying && Screen.Show().Contains("m_BtnAlarm alarm-icon4-red")));
            Assert.True(m_App.WaitFor(() => Screen.Show().Contains("m_BtnAlarm alarm-icon4-white"), 1));

            // A tap mutes; with the core at the target a tap does not arm.
            Tap("m_BtnAlarm");
            Assert.False(Playing());
            Assert.Contains("m_BtnAlarm alarm-icon4-grey", Show());
            // With the core not below the target, this second tap leaves the alarm grey.
            Tap("m_BtnAlarm");
            Assert.Contains("m_BtnAlarm alarm-icon4-grey", Show());
        }

        [Fact]
        public void OutOfRange_PanelAndSoundAfter8s_TapSilences_ContactBackHidesIt()
        {
            var device = Device();
            Open(device);
            Grill.InRange = false;

            // The grill leaves the list at the next poll, well before the 8 s are up.
            Assert.True(m_App.WaitFor(() => !m_App.App.ZalridexDeviceManager.Any(d => d.SerialNumber == device.SerialNumber)));
            Assert.DoesNotContain(NoConnection, Show());
            // Within 9 s of leaving range, both the panel and the sound are on.
            Assert.True(m_App.WaitFor(() => Screen.Show().Contains(NoConnection) && Soundplayer.Default.IsPlaying, 9));

            Tap("m_PanelNoConnection");
            Assert.False(Playing());
            // The tap stops the sound but leaves the panel up.
            Assert.Contains(NoConnection, Show());

            Grill.InRange = true;
            // Up to 12 s for contact to return and hide the panel; the device is then listed
            // again.
            Assert.True(m_App.WaitFor(() => !Screen.Show().Contains(NoConnection), 12));
            Assert.True(m_App.WaitFor(() => m_App.App.ZalridexDeviceManager.Any(d => d.SerialNumber == device.SerialNumber)));
        }

        [Fact]
        public async Task Kommunikation_ListsLinesNewestFirst_AtMost100_ClearEmptiesBoth()
        {
            var device = Device();
            Assert.Contains("[x] m_CheckBoxReceiveData", m_App.Loop.Invoke(() =>
            {
                Screen.Tap("Kommunikation");
                // Ticking this box makes received data appear in the Empfangen list.
                Screen.Tap("m_CheckBoxReceiveData");
                return Screen.Show();
            }));
            Grill.Current = 31;
            await Connector.SendData(device.Guid, "GT\r\n");
            Grill.Current = 32;
            await Connector.SendData(device.Guid, "GT\r\n");
            // Two GT requests plus X1 to X101 make 103 sends, more than the 100-row limit.
            for (int i = 1; i <= 101; i++)
                await Connector.SendData(device.Guid, $"X{i}\r\n");
            string screen = m_App.Loop.Invoke(() =>
            {
                Screen.Tap("m_CheckBoxReceiveData");
                return Screen.Show();
            });

            var sent = Rows(screen, "Gesendet");
            Assert.Equal(100, sent.Count);
            // Only X rows are checked; the newest, X101, must come first and the numbers must fall
            // from there down.
            var numbers = sent.Where(m => m.StartsWith("X")).Select(m => int.Parse(m[1..])).ToList();
            Assert.Equal(101, numbers[0]);
            Assert.Equal(numbers.OrderByDescending(n => n), numbers);
            var received = Rows(screen, "Empfangen");
            // Replies are listed in lower case, newest first: gt32 above gt31.
            Assert.True(received.IndexOf("gt32") < received.IndexOf("gt31"));
            Assert.True(received.IndexOf("gt31") >= 0);

            screen = m_App.Loop.Invoke(() =>
            {
                Screen.Tap("Listen löschen");
                return Screen.Show();
            });
            Assert.Empty(Rows(screen, "Gesendet"));
            Assert.Empty(Rows(screen, "Empfangen"));
        }

        /// <summary>Raises the connector's data event, as its devices do when a notification arrives.</summary>
        private class RaisingConnector : BluetoothConnector
        {
            /// <summary>
            /// Exposes OnDataReceived so a test can inject a notification without a real device.
            /// </summary>
            public void Raise(Guid id, string data) => OnDataReceived(id, data);
        }

        [Fact]
        public void Replies_NumberEndsAtFirstOtherCharacter_BareKeywordIsConsumed()
        {
            var connector = new RaisingConnector();
            var id = Guid.NewGuid();
            // This device is not in the manager; it only listens to this connector under its own
            // Guid.
            var device = new ZalridexDeviceBluetooth { Guid = id, BluetoothConn = connector };

            // The number ends at the "x", so 185 is read.
            connector.Raise(id, "gt185x\r\n");
            Assert.True(m_App.WaitFor(() => device.TemperatureCurrent == 185));
            // A bare "gt" must not swallow the next reply: "gt77" still sets 77.
            connector.Raise(id, "gt");
            connector.Raise(id, "gt77\r\n");
            Assert.True(m_App.WaitFor(() => device.TemperatureCurrent == 77));
        }

        [Fact]
        public async Task Replies_RaisedToMinus20_ProbeOnlyAboveMinus10()
        {
            Device();
            // A separate instance on the app's connector, so the app's own device state stays
            // untouched; Device() only makes sure the grill is listed.
            var device = new ZalridexDeviceBluetooth { Guid = Grill.Uuid, BluetoothConn = Connector };

            Grill.Current = -30;
            Grill.Core = -9;
            await device.UpdateByBluetooth();
            // A current of -30 is shown as -20; a core of -9 counts as a probe reading.
            Assert.True(m_App.WaitFor(() => device.TemperatureCurrent == -20 && device.BeefSensorExists && device.TemperatureBeef == -9));
            Grill.Core = -10;
            await device.UpdateByBluetooth();
            // At -10 the probe counts as absent and its temperature reads 0.
            Assert.True(m_App.WaitFor(() => !device.BeefSensorExists && device.TemperatureBeef == 0));
        }

        [Fact]
        public async Task SetNominal_SendsRoundedValueClampedTo20To140()
        {
            Device();
            var device = new ZalridexDeviceBluetooth { Guid = Grill.Uuid, BluetoothConn = Connector };
            int seen = Grill.Received.Length;

            foreach (var value in new[] { 80.6, 7.6, 150 })
                await device.SetNominalHeatingTemperature(value);

            // 80.6 rounds to SS081, 7.6 is raised to SS020 and 150 is cut to SS140, always three
            // digits; Dispose later puts the grill back to 80.
            Assert.Equal(new[] { "SS081", "SS020", "SS140" }, Grill.Received.Skip(seen).Where(l => l.StartsWith("SS")));
            Assert.Equal(140, Grill.Nominal);
        }
    }
}
