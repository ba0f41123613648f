/*
 * Shows one tab content control at a time inside a grid, with a side drawer for navigation. Drawer
 * buttons and the public ShowPage all go through ShowByType, which sets the title, closes the
 * drawer, shows only the matching child and sends deactivation and activation calls. The
 * constructor first shows the overview tab and then starts a timed sequence that briefly opens the
 * drawer and closes it again. A shared flag lets any navigation or burger tap cancel the steps of
 * that sequence that are still pending.
 */
using System;
using System.Threading.Tasks;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bravelio.Applications.Zalridex.Windows
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageWithSideDrawer : ContentPage
    {
        #region Private Fields
        /// <summary>
        /// True while the timed drawer sequence may still change the drawer. ShowByType and the
        /// burger button clear it so the delayed steps don't override the user's choice.
        /// </summary>
        private Boolean m_HideDrawerAfterTime;
        #endregion

        #region Constuctors / Destructors
        public MainPageWithSideDrawer()
        {
            // ShowByType must run before HideDrawerAfterTime, because it clears the flag; the
            // other order would cancel the sequence at once.
            InitializeComponent();

            // Anfang anzeigen
            ShowByType(TabPageType.Overview);

            // Blende eine Weile die Slide Drawer auf und zu 
            HideDrawerAfterTime();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Started without await, so the constructor returns immediately. The drawer opens after
        /// 1.5 s and closes 5 s later. Each step first checks the flag: if the user taps the burger
        /// at 3 s, the drawer keeps the user's state at 6.5 s.
        /// </summary>
        private async Task HideDrawerAfterTime()
        {
            m_HideDrawerAfterTime = true;

            // Warte etwas
            await Task.Delay(1500);

            if (m_HideDrawerAfterTime)
            {
                m_Drawer.IsOpen = true;
            }

            // Weitere Zeit warten
            await Task.Delay(5000);

            if (m_HideDrawerAfterTime)
            {
                m_Drawer.IsOpen = false;
            }
        }

        public void ShowPage(TabPageType page)
        {
            ShowByType(page);
        }

        private void ShowByType(TabPageType type)
        {
            m_HideDrawerAfterTime = false;
            m_LblTitle.Text = GetTitleFromType(type);

            m_Drawer.IsOpen = false;

            // Stays null if no child matches, for example for Unknown; then every child is hidden.
            Controls.TabContents.TabContentParent control = null;

            // Search all components inside the grid
            foreach (var item in m_GridContent.Children)
            {
                if (item is Controls.TabContents.TabContentParent o)
                {
                    // If several children share a type, all of them become visible, but only the
                    // last one becomes CurrentContent.
                    o.IsVisible = o.TabPageType == type;

                    if (o.IsVisible)
                        control = o;
                }
                else
                {
                    item.IsVisible = false;
                }
            }

            // Inform old page about deactivation
            if (CurrentContent != null && CurrentContent != control)
            {
                // Reselecting the current tab skips deactivation, but TabPageActivated below is
                // still called again.
                CurrentContent.TabPageDeactivated();
            }

            // Set active page to shown
            CurrentContent = control;
            if (CurrentContent != null)
            {
                CurrentContent.TabPageActivated();
            }
        }

        private String GetTitleFromType(TabPageType type)
        {
            switch (type)
            {
                // Unknown and any value without a case fall through to "Unbekannt".
                case TabPageType.Unknown:
                    break;
                case TabPageType.Overview:
                    return "Übersicht";

                case TabPageType.Details:
                    return "Controller";

                case TabPageType.Alarm:
                    return "Alarm";

                case TabPageType.ScheduledAction:
                    return "Timer";

                case TabPageType.Texts:
                    return "Impressum";

                case TabPageType.Communikation:
                    return "Kommunikation";
            }

            return "Unbekannt";
        }

        private static void OpenShopWebsite()
        {
            // The URI is handed to the platform, which opens it outside the app.
            Device.OpenUri(new Uri("https://www.grillmaker.example/shop/"));
        }
        #endregion

        #region Event Handler
        private void DrawerButtonTexts_Clicked(object sender, EventArgs e)
        {
            ShowByType(TabPageType.Texts);
        }

        private void DrawerButtonAlarm_Clicked(object sender, EventArgs e)
        {
            ShowByType(TabPageType.Alarm);
        }

        private void DrawerButtonTimer_Clicked(object sender, EventArgs e)
        {
            ShowByType(TabPageType.ScheduledAction);
        }

        private void DrawerButtonOverview_Clicked(object sender, EventArgs e)
        {
            ShowByType(TabPageType.Overview);
        }

        private void DrawerButtonDetails_Clicked(object sender, EventArgs e)
        {
            ShowByType(TabPageType.Details);
        }

        private void ImageButtonBurger_Clicked(object sender, EventArgs e)
        {
            // Manual toggling cancels the rest of the timed sequence.
            m_HideDrawerAfterTime = false;
            m_Drawer.IsOpen = !m_Drawer.IsOpen;
        }

        private void ImageButtonZalridex_Clicked(object sender, EventArgs e)
        {
            OpenShopWebsite();
        }

        private void DrawerButtonDebug_Clicked(object sender, EventArgs e)
        {
            // This button opens the Communikation tab.
            ShowByType(TabPageType.Communikation);
        }

        private void DrawerButtonShop_Clicked(object sender, EventArgs e)
        {
            OpenShopWebsite();
        }

        /// <summary>
        /// Null until a ShowByType call finds a matching child, and again after a type with no
        /// match.
        /// </summary>
        public Controls.TabContents.TabContentParent CurrentContent { get; private set; }
        #endregion
    }
}
