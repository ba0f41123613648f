using System;
namespace Pelranix.Components.Extensions.DependencyServices
{
    /// <summary>
    /// Quick and dirty way to show and hide the statusbar from code.
    /// </summary>
    public class StatusBarVisibility
    {
        /// <summary>
        /// Any exception from resolving or calling the platform service is swallowed, so on a
        /// platform with no IStatusBarVisibility registered this does nothing.
        /// </summary>
        public static void Hide() {
            try {
                Xamarin.Forms.DependencyService.Get<IStatusBarVisibility>().HideStatusBar();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same rule as Hide: a missing or failing platform service is ignored silently.
        /// </summary>
        public static void Show()
        {
            try
            {
                Xamarin.Forms.DependencyService.Get<IStatusBarVisibility>().ShowStatusBar();
            }
            catch (Exception) { }
        }
    }
}
