/*
 * Implements ISounds on Android, registered with the Xamarin.Forms DependencyService, to play the
 * system click sound and a one-shot vibration. Both methods take the current activity from
 * Forms.Context and cache what they look up in fields between calls. Any exception is caught and
 * logged as a TraceX warning, so callers never see a failure.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelranix.Components.Extensions.Xf.DependencyServices;
using Pelranix.Components.Extensions.Tracing;

using XF = Xamarin.Forms;

[assembly: XF.Dependency(typeof(Pelranix.Components.Extensions.DependencyServices.SoundsImplementation))]

namespace Pelranix.Components.Extensions.DependencyServices
{
    class SoundsImplementation : ISounds
    {
        public View m_RootView;

        private Activity m_Activity;

        /// <summary>
        /// Looked up once from the activity current at the first Vibrate call, then reused even
        /// after the activity changes.
        /// </summary>
        private Vibrator m_Vibrator;

        public void KeyboardClick()
        {
            try
            {
                Activity activity = (Activity)XF.Forms.Context;
                // This must be the "root" view, not current main view
                // since the app frame internally swaps out views.
                if(m_RootView == null || m_Activity != activity)
                {
                    // Looked up on the first call and again for a new activity (e.g. after a rotation), reused otherwise.
                    m_Activity = activity;
                    m_RootView = activity.FindViewById<View>(Android.Resource.Id.Content);
                }
                // Goes through the view's own sound-effect path, so Android's click sound setting
                // applies.
                m_RootView.PlaySoundEffect(SoundEffects.Click);
            }
            catch(Exception ex)
            {
                TraceX.WriteLine(TraceXLevel.Warning, "Android.SoundsImplementation.KeyboardClick", "HandledException", ex);
            }
        }
        public void Vibrate (long duration)
        {
            try
            {
                Activity activity = (Activity)XF.Forms.Context;
                if(m_Vibrator == null)
                {
                    m_Vibrator = (Vibrator)activity.GetSystemService(Context.VibratorService);
                }
                // The duration is in milliseconds; a zero or negative value makes CreateOneShot
                // throw, which the catch below logs.
                VibrationEffect effect = VibrationEffect.CreateOneShot(duration, VibrationEffect.DefaultAmplitude);
                m_Vibrator.Vibrate(effect);
            }
            catch(Exception ex)
            {
                TraceX.WriteLine(TraceXLevel.Warning, "Android.SoundsImplementation.Vibrate", "HandledException", ex);
            }
        }
    }
}
