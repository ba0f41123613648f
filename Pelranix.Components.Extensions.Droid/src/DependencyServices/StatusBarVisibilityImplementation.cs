using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelranix.Components.Extensions.Xf.DependencyServices;
using XF = Xamarin.Forms;

[assembly: XF.Dependency(typeof(Pelranix.Components.Extensions.DependencyServices.StatusBarVisibilityImplementation))]

namespace Pelranix.Components.Extensions.DependencyServices
{
    public class StatusBarVisibilityImplementation : IStatusBarVisibility
    {
        /// <summary>
        /// Null while the status bar is shown, so ShowStatusBar alone leaves the flags as they are.
        /// </summary>
        private WindowManagerFlags? m_OriginalFlags;

        public StatusBarVisibilityImplementation()
        { }

        public void HideStatusBar()
        {
            Activity activity = (Activity)XF.Forms.Context;
            WindowManagerLayoutParams wmlp = activity.Window.Attributes;
            // Saved before Fullscreen is added so ShowStatusBar can restore the exact earlier set;
            // a second call keeps the set saved by the first.
            if (!m_OriginalFlags.HasValue)
                m_OriginalFlags = wmlp.Flags;
            wmlp.Flags |= WindowManagerFlags.Fullscreen;
            // The window applies the change only when the attributes are assigned back.
            activity.Window.Attributes = wmlp;
        }
        public void ShowStatusBar()
        {
            Activity activity = (Activity)XF.Forms.Context;
            WindowManagerLayoutParams wmlp = activity.Window.Attributes;
            if (m_OriginalFlags.HasValue)
            {
                wmlp.Flags = m_OriginalFlags.Value;
                m_OriginalFlags = null;
            }
            activity.Window.Attributes = wmlp;
        }
    }
}
