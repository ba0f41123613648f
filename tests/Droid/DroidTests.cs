/*
 * Tests the Android-side extensions on one shared FormsAppCompatActivity, which the static
 * constructor initialises once with Forms.Init. The tests cover status bar hiding and showing
 * through window flags, the ISounds dependency service's key click and vibration, the shadow
 * effect on a label renderer, and assembly loading that records the main activity. Results are
 * read back from the activity's window, its content view, its vibrator service and the trace lines
 * that TestPlatform.Traced collects. The Droid collection keeps these tests from running in
 * parallel with each other on the shared activity.
 */
extern alias droid;
using System.Runtime.CompilerServices;
using Android.OS;
using Android.Views;
using droid::Pelranix.Components.Extensions.Droid;
using Pelranix.Components.Extensions.DependencyServices;
using Pelranix.Components.Extensions.Xf.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Zalridex.Tests.Droid
{
    internal static class DroidAssembly
    {
        // Xamarin.Forms looks for [Dependency] types only once, in the assemblies loaded at the first
        // platform start of the run: load 003 before any test, as an Android app has its libraries loaded.
        [ModuleInitializer]
        internal static void Load() => _ = typeof(SayHello).Assembly;
    }

    [Collection("Droid")]
    public class DroidTests
    {
        /// <summary>
        /// The single activity every test uses; the static constructor binds Xamarin.Forms to it
        /// before the first test runs.
        /// </summary>
        private static readonly FormsAppCompatActivity s_Activity = new FormsAppCompatActivity();

        static DroidTests()
        {
            Forms.Init(s_Activity, null);
        }

        [Fact]
        public void StatusBar_HideAddsFullscreenShowRestoresEarlierFlags()
        {
            // A known starting flag lets the test tell that Show restores the earlier flags
            // instead of clearing them all.
            s_Activity.Window.Attributes = new WindowManagerLayoutParams { Flags = WindowManagerFlags.KeepScreenOn };

            // Hidden twice: Show still brings back the flags from before the first Hide.
            StatusBarVisibility.Hide();
            StatusBarVisibility.Hide();
            // Hide adds Fullscreen to the existing KeepScreenOn instead of replacing it.
            Assert.Equal(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.Fullscreen, s_Activity.Window.Attributes.Flags);
            StatusBarVisibility.Show();
            Assert.Equal(WindowManagerFlags.KeepScreenOn, s_Activity.Window.Attributes.Flags);
        }

        [Fact]
        public void KeyboardClick_PlaysClickOnContentView()
        {
            DependencyService.Get<ISounds>().KeyboardClick();

            // The click is played on the activity's content view, found by Android's Content id;
            // the last sound effect played there must be Click.
            Assert.Equal(SoundEffects.Click, s_Activity.FindViewById<Android.Views.View>(Android.Resource.Id.Content).PlayedSoundEffects.Last());
        }

        [Fact]
        public void Vibrate_HandsOneShotOfDurationToVibrator()
        {
            DependencyService.Get<ISounds>().Vibrate(250);

            // The vibrator service records each effect handed to it; the last one must be a single
            // 250 ms shot at the default amplitude.
            VibrationEffect effect = ((Vibrator)s_Activity.GetSystemService(Android.Content.Context.VibratorService)).Vibrations.Last();
            Assert.Equal(250, effect.Duration);
            Assert.Equal(VibrationEffect.DefaultAmplitude, effect.Amplitude);
        }

        [Fact]
        public void Vibrate_ZeroDurationIsTracedNotThrown()
        {
            var vibrator = (Vibrator)s_Activity.GetSystemService(Android.Content.Context.VibratorService);
            // Vibrations from earlier tests stay on the shared vibrator, so the count is taken
            // before the call.
            int before = vibrator.Vibrations.Count;

            // A zero duration leads to an ArgumentException, which Vibrate must write as a warning
            // trace instead of passing it on. The vibrator's list must not grow.
            List<string> lines = TestPlatform.Traced(() => DependencyService.Get<ISounds>().Vibrate(0));

            Assert.Equal(before, vibrator.Vibrations.Count);
            Assert.Contains(lines, l => l.Contains("Warning") && l.Contains("Android.SoundsImplementation.Vibrate") && l.Contains("ArgumentException"));
        }

        [Fact]
        public void ShadowEffect_SetsShadowLayerOnTextView()
        {
            var label = new Label();
            // Radius and the two offsets have distinct values so each can be told apart on the
            // native view; SetElement applies the effect to the TextView.
            label.Effects.Add(new ShadowEffect { Radius = 5, DistanceX = 2, DistanceY = 3, Color = Xamarin.Forms.Color.Red });
            var renderer = new LabelRenderer();

            renderer.SetElement(label);

            Assert.Equal((5f, 2f, 3f), (renderer.Control.ShadowRadius, renderer.Control.ShadowDx, renderer.Control.ShadowDy));
            // Xamarin.Forms red arrives as Android colour red 255, green 0, blue 0 with full
            // alpha.
            Assert.Equal(new Android.Graphics.Color(255, 0, 0, 255), renderer.Control.ShadowColor);
        }

        [Fact]
        public void LoadAssembly_WritesBannerAndKeepsActivity()
        {
            // LoadAssembly must write an Important trace line and keep the given activity as
            // CurrentMainActivity.
            List<string> lines = TestPlatform.Traced(() => SayHello.LoadAssembly(s_Activity, typeof(DroidTests)));

            Assert.Contains(lines, l => l.Contains("Important") && l.Contains("Extensions.Droid.Loadassembly"));
            Assert.Same(s_Activity, SayHello.CurrentMainActivity);
        }
    }
}
