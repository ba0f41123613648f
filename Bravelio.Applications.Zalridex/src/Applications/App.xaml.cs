/*
 * Sets up the application: before the main window is built it registers itself as Current, limits
 * languages to German, routes TraceX reporting to App Center, and gets the device manager from a
 * platform service. Device collection changes pick a default device for the details view, and
 * ShowDeviceDetails or ShowDeviceOverview switch tabs on whichever main page type is active.
 * OnStart starts App Center analytics and crash reporting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;


using Pelranix.Components.Extensions.Tracing;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Pelranix.Components.Extensions.Xf.Applications;
using Bravelio.Applications.Zalridex.Code;
using Bravelio.Applications.Zalridex.Code.Interfaces;
using Bravelio.Applications.Zalridex.Data.Models;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Bravelio.Applications.Zalridex.Windows;
using Microsoft.AppCenter;

namespace Bravelio.Applications.Zalridex.Applications
{
    public partial class App : LocalizationApplication
    {
        /// <summary>
        /// Only ever assigned false here, in OnStart.
        /// </summary>
        public static Boolean DesignModeOn { get; private set; }


        /// <summary>
        /// Set to this in BeforeMainWindowCreate, so it is null before that hook runs.
        /// </summary>
        public static App Current { get; private set; }
        public ZalridexDeviceManager ZalridexDeviceManager { get; private set; }

        private IZalridexServices m_ZalridexServices;

        /// <summary>
        /// Built in BeforeMainWindowCreate with the single entry "de", which matches
        /// DefaultLanguage.
        /// </summary>
        private List<String> m_AvailableLanguages;
        public override List<String> AvailableLanguages { get { return m_AvailableLanguages; } }


        public override String DefaultLanguage
        {
            get { return "de"; }
        }


        public override Boolean DoBeforeCreateAfterMainwindow_AtStartUp { get { return true; } }

        /// <summary>
        /// Same value as ColorZalridexOrange in App.xaml; change both together.
        /// </summary>
        public Color Color_ZalridexOrange { get; private set; } = Color.FromHex("d08c09");


        /// <summary>
        /// Set explicitly by ShowDeviceDetails, or filled with the first known device when the
        /// device collection changes while it is still null.
        /// </summary>
        public ZalridexDevice CurrentDetailsDevice { get; private set; } = null;

       

        public App()
        {
           
        }


        public void ShowDeviceDetails(ZalridexDevice device)
        {
            // Stored before switching tabs, so the device is already set when the Details tab is
            // shown.
            CurrentDetailsDevice = device;
            ShowContentPage(TabPageType.Details);
        }

        public void ShowDeviceOverview()
        {
            ShowContentPage(TabPageType.Overview);
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            DesignModeOn = false;
            AppCenter.Start("android=<android-app-secret>;" +
                            "ios=<ios-app-secret>;",
                            typeof(Analytics), typeof(Crashes));

            base.OnStart();
        }
        protected override void OnSleep()
        {
            // Handle when your app sleeps
            base.OnSleep();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            base.OnResume();
        }

        protected override Page CreateMainPage()
        {
            // Uses the side-drawer variant, so ShowContentPage takes its second branch.
            MainPage = new Windows.MainPageWithSideDrawer();
            return MainPage;
        }

        protected override void BeforeMainWindowCreate()
        {
            base.BeforeMainWindowCreate();

            Current = this;


            m_AvailableLanguages = new List<String>();
            m_AvailableLanguages.Add("de");

            // From here on, TraceX errors and events are reported through App Center Crashes and
            // Analytics.
            TraceX.AppcenterTrackError = Crashes.TrackError;
            TraceX.AppcenterTrackEvent = Analytics.TrackEvent;

            // Each crash report gets a text attachment named reportfile.txt, whose text is
            // "Testreport" followed by the local time when the callback runs.
            Crashes.GetErrorAttachments = (ErrorReport report) =>
            {
                return new[] { ErrorAttachmentLog.AttachmentWithText($"Testreport {DateTime.Now}", "reportfile.txt") };
            };


            // Resolves the platform-specific implementation registered with DependencyService.
            m_ZalridexServices = DependencyService.Get<IZalridexServices>();

            ZalridexDeviceManager = m_ZalridexServices.GetZalridexDeviceManager();
            ZalridexDeviceManager.DoUpdateWebDevices = true;

            // Subscribed before InitializeComponent, so devices added during that call already
            // trigger the handler.
            ZalridexDeviceManager.Devices.CollectionChanged += Devices_CollectionChanged;

            InitializeComponent();

            


        }

        private void Devices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The check runs when the queued main-thread action executes, not when the event
            // fired. For example, if one device is added and then removed before it runs, Count is
            // 0 and nothing is set.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                // Only fills an empty selection; an existing choice is kept even if that device
                // has since left the collection.
                if (CurrentDetailsDevice == null && ZalridexDeviceManager.Devices.Count > 0)
                    CurrentDetailsDevice = ZalridexDeviceManager.Devices.First();

            });
           
        }

        protected override void AfterMainWindowCreate()
        {
            base.AfterMainWindowCreate();
        }



       










        /// <summary>
        /// Any main page that is neither MainPage nor MainPageWithSideDrawer makes this call do
        /// nothing.
        /// </summary>
        private void ShowContentPage(TabPageType page)
        {

            MainPage mpage = MainPage as MainPage;
            if (mpage!=null)
                mpage.ShowPage(page);
            else
            {
                MainPageWithSideDrawer mpage2 = MainPage as MainPageWithSideDrawer;
                if (mpage2 != null)
                    mpage2.ShowPage(page);

            }
        }


    }





}
