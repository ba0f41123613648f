/*
 * Tests build pages the start does not open, make them the app's MainPage on the main loop, and
 * check tab switching, choosing a device, and what reaches analytics and crash reporting.
 * Restoring wraps each body so that the main page, the manager's UpdateAllDevices and
 * DeviceToBeUpdated, and grill 1's nominal go back afterwards even if an assertion throws.
 * Analytics events and crash errors are counted before the action, so only new entries are
 * compared.
 */
using System.Net.Http;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Bravelio.Applications.Zalridex.Controls.TabContents;
using Bravelio.Applications.Zalridex.Data.Models;
using Bravelio.Applications.Zalridex.Windows;
using FormsHost;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.BluetoothLE;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Zalridex.Tests.App
{
    /// <summary>The screens the start does not open: tabbed MainPage, SelectDevicePage, DeviceOverviewPage; and the analytics.</summary>
    [Collection("App")]
    public class ScreensTests
    {
        private readonly AppFixture m_App;

        public ScreensTests(AppFixture app) { m_App = app; }

        [Fact]
        public void MainPage_ShowPage_SelectsTabAndActivatesOnlyItsContent()
        {
            Restoring(() => m_App.Loop.Invoke(() =>
            {
                var page = new MainPage();
                m_App.App.MainPage = page;
                var contents = page.Children.Select(p => (TabContentParent)((ContentPage)p).Content).ToList();
                Assert.Equal(new[] { TabPageType.Overview, TabPageType.Details, TabPageType.ScheduledAction, TabPageType.Alarm, TabPageType.Texts },
                    contents.Select(c => c.TabPageType));

                // The first tab is active from the start; any type without a tab shows the overview.
                foreach (var (type, tab) in new[] { (TabPageType.Overview, 0), (TabPageType.Details, 1), (TabPageType.ScheduledAction, 2),
                    (TabPageType.Alarm, 3), (TabPageType.Texts, 4), (TabPageType.Communikation, 0), (TabPageType.Details, 1), (TabPageType.Unknown, 0) })
                {
                    // Overview is not requested, because the first tab must already be active on a
                    // new page.
                    if (type != TabPageType.Overview) page.ShowPage(type);
                    Assert.Same(page.Children[tab], page.CurrentPage);
                    Assert.Same(contents[tab], page.CurrentContent);
                    // Only the selected tab's content may report itself active.
                    Assert.Equal(contents.Select((c, i) => i == tab), contents.Select(c => c.IsContentPageActive));
                }
            }));
        }

        [Fact]
        public void SelectDevicePage_ChosenGrill_OpensOverviewPageWhoseButtonsActOnIt()
        {
            var grill = StandInGrills.Get(1);
            var manager = m_App.App.ZalridexDeviceManager;
            Restoring(() =>
            {
                Assert.True(m_App.WaitFor(() => manager.Devices.Any(d => d.SerialNumber == "000000000001")));
                var (device, nominal, received) = m_App.Loop.Invoke(() =>
                {
                    m_App.App.MainPage = new SelectDevicePage();
                    var d = manager.Devices.First(x => x.SerialNumber == "000000000001");
                    // Screen.Select is numbered from 1, so the list index is shifted by one.
                    Screen.Select(manager.Devices.IndexOf(d) + 1);
                    // The nominal value and the count of commands already received are read before
                    // any tap, to know which command to expect.
                    return (d, (int)d.TemperatureNominal, grill.Received.Length);
                });

                var page = Assert.IsType<DeviceOverviewPage>(m_App.Loop.Invoke(() => m_App.App.MainPage));
                Assert.Same(device, page.CurrentDevice);
                // Choosing a device switches the manager from updating all devices to updating
                // only this one.
                Assert.False(manager.UpdateAllDevices);
                Assert.Same(device, manager.DeviceToBeUpdated);
                Assert.Contains("000000000001", m_App.Loop.Invoke(Screen.Show));

                int settingsShown = AppInfo.SettingsUIShown;
                m_App.Loop.Invoke(() =>
                {
                    Screen.Tap("m_BtnTempUp");
                    // Clicks the first ImageButton in the page's last grid, which must ask once
                    // for the app's settings page.
                    var buttons = ((Grid)((StackLayout)page.Content).Children.Last()).Children;
                    ((IButtonController)buttons.OfType<ImageButton>().First()).SendClicked();
                });
                // For example, a nominal of 80 expects "SS081".
                Assert.True(m_App.WaitFor(() => grill.Received.Skip(received).Contains($"SS{nominal + 1:000}")));
                Assert.Equal(settingsShown + 1, AppInfo.SettingsUIShown);
            });
        }

        [Fact]
        public void Analytics_TabActivationsDeviceShownAndHandledExceptionsReachAppCenter()
        {
            var manager = m_App.App.ZalridexDeviceManager;
            int events = Analytics.Events.Count, errors = Crashes.Errors.Count;
            Restoring(() =>
            {
                Assert.True(m_App.WaitFor(() => manager.Devices.Any(d => d.SerialNumber == "000000000001")));
                m_App.Loop.Invoke(() =>
                {
                    m_App.App.MainPage = new MainPage();
                    m_App.App.ShowDeviceDetails(manager.Devices.First(d => d.SerialNumber == "000000000001"));
                    ((MainPage)m_App.App.MainPage).ShowPage(TabPageType.Overview);
                });
            });
            var sent = Analytics.Events.Skip(events).Where(e => e.Name == "TabPageActivated" || e.Name == "Zalridex Device")
                .Select(e => e.Name + " " + string.Join(",", e.Properties.Values));
            // Showing details logs both the tab activation and the device's serial number, in this
            // order.
            Assert.Equal(new[] { "TabPageActivated Overview", "TabPageActivated Details", "Zalridex Device 000000000001", "TabPageActivated Overview" }, sent);

            // The web service answers an unknown serial number with 404: the connector traces it as a handled exception.
            Assert.Null(manager.WebDemoConnector.GetSwitchedOn("NOSUCHGRILL1").GetAwaiter().GetResult());
            var error = Crashes.Errors.Skip(errors).First(e => e.Exception is HttpRequestException && e.Properties["Category"] == "WebDemoConnector");
            Assert.Equal("HandledException", error.Properties["Level"]);
            var attachment = Assert.Single(error.Attachments);
            Assert.Equal("reportfile.txt", attachment.FileName);
            Assert.StartsWith("Testreport ", attachment.Text);
        }

        /// <summary>Runs the body and puts the app's main page, the manager's update settings and grill 1's nominal back.</summary>
        private void Restoring(Action body)
        {
            var manager = m_App.App.ZalridexDeviceManager;
            // Read on the main loop before the body runs, so the finally block can put back the
            // same objects.
            var (page, all, device) = m_App.Loop.Invoke(() => (m_App.App.MainPage, manager.UpdateAllDevices, manager.DeviceToBeUpdated));
            try { body(); }
            finally
            {
                m_App.Loop.Invoke(() =>
                {
                    m_App.App.MainPage = page;
                    manager.UpdateAllDevices = all;
                    manager.DeviceToBeUpdated = device;
                });
                StandInGrills.Get(1).Nominal = 80;
            }
        }
    }
}
