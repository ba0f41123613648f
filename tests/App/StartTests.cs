/*
 * Checks the app's start screen and its side drawer navigation through the shared App fixture.
 * After start, the main page is the side drawer page showing the overview. Each drawer button then
 * switches the content's tab page type, the title line and the visible text.
 */
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Bravelio.Applications.Zalridex.Windows;
using FormsHost;
using Xunit;

namespace Zalridex.Tests.App
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture m_App;

        public StartTests(AppFixture app) { m_App = app; }

        [Fact]
        public void Start_ShowsOverviewInSideDrawerPage()
        {
            Assert.IsType<MainPageWithSideDrawer>(m_App.App.MainPage);
            Assert.Contains("Übersicht", m_App.StartScreen);
            Assert.Contains("Keine Gerät in Reichweite", m_App.StartScreen);
        }

        [Theory]
        [InlineData("Alarm", TabPageType.Alarm, "Alarm")]
        [InlineData("Timer", TabPageType.ScheduledAction, "Aktionen")]
        [InlineData("Kommunikation", TabPageType.Communikation, "Daten sammeln")]
        [InlineData("Impressum", TabPageType.Texts, "Version: ")]
        [InlineData("Geräte", TabPageType.Overview, "gefundene Zalridex Geräte")]
        public void DrawerButton_SwitchesContentAndTitle(string button, TabPageType type, string shown)
        {
            // Tapping and rendering both run inside Loop.Invoke, so they happen on the fixture's
            // loop; only the rendered text comes back to the test thread.
            string screen = m_App.Loop.Invoke(() =>
            {
                Screen.Tap(button);
                return Screen.Show();
            });

            Assert.Equal(type, m_App.Loop.Invoke(() => ((MainPageWithSideDrawer)m_App.App.MainPage).CurrentContent.TabPageType));
            // The fourth line of the rendered screen holds the title. The "Geräte" button leads to
            // a page titled "Übersicht" rather than to its own label.
            Assert.Contains(button == "Geräte" ? "Übersicht" : button, screen.Split('\n')[3]);
            Assert.Contains(shown, screen);
        }
    }
}
