/*
 * Startup entry point for the library. LoadAssembly records the current platform and initializes
 * tracing from the given type. It then reads the app version and build number through a dependency
 * service, logs the load and calls Classes.SayHello.LoadAssembly. UpdateAppVersionAndBuildNumber
 * passes tracing a version string and a build number on every path, using -2 as the build number
 * when the service is missing or throws.
 */
using Pelranix.Components.Extensions.Classes.Enumerations;
using Pelranix.Components.Extensions.Tracing;
using Pelranix.Components.Extensions.Xf.DependencyServices;
using Pelranix.Components.Extensions.Xf.Helpers;
using System;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf
{
  public class SayHello
  {
    #region methods

    public static void LoadAssembly(Type typeForVersionString)
    {
      EnvironmentEx.CurrentPlatform = CommonHelper.GetCurrentPlatform();

      TraceX.InitFromXamarin(typeForVersionString: typeForVersionString);

      // Must be done here, since we need Xamarin.Forms assembly loaded before we can use DependenceyService from it!
      UpdateAppVersionAndBuildNumber();

      TraceX.WriteLine(level: TraceXLevel.Important, category: @"SayHello", message: @"Pelranix.Components.Extensions.Xf.Loadassembly");
      Classes.SayHello.LoadAssembly();

    }
    public static void UpdateAppVersionAndBuildNumber()
    {

      try
      {

        var _tmpBuildAsInt = -1;
        var _tmpVersionNumberAsString = @"n.a.";

        // GlobalInstance fetches the shared registered implementation; if no platform
        // implementation is registered, the result is null.
        var _tmpDependencyService = DependencyService.Get<IAppVersion>(DependencyFetchTarget.GlobalInstance);
        if (_tmpDependencyService == null)
        {

          // A missing service is reported as version "n.a." with build -2, and a warning is
          // logged.
          _tmpBuildAsInt = -2;

          TraceX.WriteWarning(message: @"DependencyService read build number/version returns null", category: @"Pelranix.Components.Extensions.Xf.Loadassembly");
          TraceX.SetXfBuildVersionString(versionString: _tmpVersionNumberAsString, buildNumber: _tmpBuildAsInt);

          return;

        }
        else
        {

          _tmpBuildAsInt = _tmpDependencyService.GetBuild();
          _tmpVersionNumberAsString = _tmpDependencyService.GetVersion();
          TraceX.SetXfBuildVersionString(versionString: _tmpVersionNumberAsString, buildNumber: _tmpBuildAsInt);
          return;

        }

      }
      catch (Exception ex)
      {

        // Any exception is swallowed so that startup continues; the exception message becomes the
        // version string and the build number is -2.
        TraceX.SetXfBuildVersionString(versionString: ex.Message ?? string.Empty, buildNumber: -2);
        TraceX.WriteHandledException("HE at read build number/version of app", "Pelranix.Components.Extensions.Xf.Loadassembly", null, ex, true);
        return;

      }

    }

    #endregion methods

  }

}
