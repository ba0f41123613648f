/*
 * Static Android entry point: LoadAssembly forwards to the shared Xf SayHello.LoadAssembly and
 * then logs an Important trace.
 */
using System;
using Pelranix.Components.Extensions.Tracing;
using Xamarin.Forms.Platform.Android;

namespace Pelranix.Components.Extensions.Droid
{
    public class SayHello
    {
        public static FormsAppCompatActivity CurrentMainActivity
        {
            get;
            private set;
        }
        public static void LoadAssembly(Type typeForVersionString)
        {
            Pelranix.Components.Extensions.Xf.SayHello.LoadAssembly(typeForVersionString);
            TraceX.WriteLine(TraceXLevel.Important, nameof(SayHello), "Extensions.Droid.Loadassembly");
        }
        /// <summary>
        /// Stores the activity before forwarding, so CurrentMainActivity is already set when the
        /// load runs.
        /// </summary>
        public static void LoadAssembly(FormsAppCompatActivity currentMainActivity, Type typeForVersionString)
        {
            CurrentMainActivity = currentMainActivity;
            LoadAssembly(typeForVersionString);
        }
    }
}
