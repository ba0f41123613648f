// Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android): Forms.Init and
// Forms.Context, FormsAppCompatActivity, PlatformEffect, ToAndroid() and a label renderer whose
// native control is a stand-in TextView. Only what 003, its example and its tests call.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        /// <summary>
        /// Sets the platform services and registers the effects ([ExportEffect]) and dependencies
        /// ([Dependency]) that the assemblies loaded in the process declare, as the Android
        /// platform does at start. There are no renderers here, so no handler attribute is scanned.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            // A platform already running in the process (the app's stand-in host in the test run) is kept.
            try { _ = Device.PlatformServices; }
            catch (InvalidOperationException) { Device.PlatformServices = new Platform.Android.AndroidPlatformServices(); }
            Registrar.RegisterAll(Array.Empty<Type>());
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    { }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView>
    { }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            return new global::Android.Graphics.Color((byte)(255 * self.R), (byte)(255 * self.G), (byte)(255 * self.B), (byte)(255 * self.A));
        }
    }

    /// <summary>Shows a Label through a TextView and hands that control to the label's platform effects.</summary>
    public class LabelRenderer : IEffectControlProvider
    {
        public global::Android.Widget.TextView Control { get; } = new global::Android.Widget.TextView();

        public void SetElement(VisualElement element)
        {
            element.EffectControlProvider = this;
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            (effect as PlatformEffect)?.SetControl(Control);
        }
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }
}
