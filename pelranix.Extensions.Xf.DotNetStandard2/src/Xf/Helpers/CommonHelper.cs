/*
 * Maps the Xamarin.Forms runtime platform string onto the library's Platform enumeration.
 */
using Pelranix.Components.Extensions.Classes.Enumerations;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.Helpers
{
  public class CommonHelper
  {

    public static Platform GetCurrentPlatform()
    {

      switch (Device.RuntimePlatform)
      {

        case @"UWP":
          return Platform.Uwp;

        case @"Android":
          return Platform.Android;

        case @"iOS":
          return Platform.Ios;

        case @"macOS":
          return Platform.MacOs;

        // Any unlisted platform string gives Windows.
        default:
          return Platform.Windows;

      }

    }

  }

}
