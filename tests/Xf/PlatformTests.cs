/*
 * Runs helpers as if on another phone platform by swapping Device.PlatformServices for a proxy
 * that reports a chosen runtime platform name and forwards every other call to the real services.
 * Run makes the swap on the main loop and restores the real services in finally, so these tests
 * run alone. The remaining tests check the platform mapping, font lookup per platform, colour and
 * orientation helpers, and the start-up trace of loading the app's assembly.
 */
using System.Reflection;
using Pelranix.Components.Extensions.Classes.Enumerations;
using Pelranix.Components.Extensions.Xf;
using Pelranix.Components.Extensions.Xf.Code.Enums;
using Pelranix.Components.Extensions.Xf.Code.Fonts;
using Pelranix.Components.Extensions.Xf.Extensions;
using Pelranix.Components.Extensions.Xf.Helpers;
using Xamarin.Forms;
using Xunit;
using ZalridexApp = Bravelio.Applications.Zalridex.Applications.App;

namespace Zalridex.Tests.Xf
{
    /// <summary>Tests that run the code on another phone platform than the run's: alone, not beside other tests.</summary>
    [CollectionDefinition("Other platform", DisableParallelization = true)]
    public class OtherPlatformCollection
    {
    }

    /// <summary>The run's platform services, but Device.RuntimePlatform reads the given name.</summary>
    public class PlatformNamed : DispatchProxy
    {
        private Xamarin.Forms.Internals.IPlatformServices m_Real;
        private string m_Name;

        /// <summary>
        /// Only the RuntimePlatform getter is answered here; every other member goes to the real
        /// services.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.Name == "get_RuntimePlatform" ? m_Name : method.Invoke(m_Real, args);

        /// <summary>Runs the function on the main thread as on that platform.</summary>
        public static T Run<T>(string name, Func<T> func) => Main.Loop.Invoke(() =>
        {
            var real = Device.PlatformServices;
            // DispatchProxy.Create returns the interface type; the cast through object reaches the
            // proxy instance to set its fields.
            var named = Create<Xamarin.Forms.Internals.IPlatformServices, PlatformNamed>();
            ((PlatformNamed)(object)named).m_Real = real;
            ((PlatformNamed)(object)named).m_Name = name;
            Device.PlatformServices = named;
            try { return func(); }
            finally { Device.PlatformServices = real; }
        });
    }

    [Collection("Other platform")]
    public class PlatformTests
    {
        [Theory]
        [InlineData("Android", Platform.Android)]
        [InlineData("iOS", Platform.Ios)]
        [InlineData("UWP", Platform.Uwp)]
        [InlineData("macOS", Platform.MacOs)]
        [InlineData("Tizen", Platform.Windows)]
        public void CommonHelper_MapsRuntimePlatform(string runtimePlatform, Platform platform)
        {
            Assert.Equal(platform, PlatformNamed.Run(runtimePlatform, CommonHelper.GetCurrentPlatform));
        }

        [Fact]
        public void FontManager_FindsTheFamilyOfTheCurrentPlatform()
        {
            var fonts = new FontManager();
            FontWrapper regular = new FontWrapper("Grill-Regular"), bold = new FontWrapper("Grill-Bold"), ios = new FontWrapper("GrillIos");
            fonts.Add(Platform.Android, "Grill Sans", regular, bold, null, null);
            fonts.Add(Platform.Ios, "grill sans", ios, null, null, null);

            // The family name is matched ignoring case and surrounding blanks.
            FontMapper android = PlatformNamed.Run("Android", () => fonts.GetFontMapper(" GRILL Sans "));
            // Android has no italic or bold italic font, so bold italic falls back to bold and
            // italic to regular; Add also sets the wrapper's family to the family name given.
            Assert.Equal((bold, bold, regular, "Grill Sans"), (android.GetByAttributes(FontAttributes.Bold | FontAttributes.Italic),
                android.GetByAttributes(FontAttributes.Bold), android.GetByAttributes(FontAttributes.Italic), regular.Family));
            Assert.Same(ios, PlatformNamed.Run("iOS", () => fonts.GetFontMapper("Grill Sans")).Regular);
            // No fonts were added for UWP, and Arial was never added, so both lookups give null.
            Assert.Null(PlatformNamed.Run("UWP", () => fonts.GetFontMapper("Grill Sans")));
            Assert.Null(PlatformNamed.Run("Android", () => fonts.GetFontMapper("Arial")));
        }
    }

    public class HelperTests
    {
        [Fact]
        public void Helpers_ColourAndOrientation()
        {
            Assert.Equal(Color.Default, System.Drawing.Color.Empty.ToXfColor());
            // Alpha 51 and blue 51 both become 51/255, which is 0.2, and red 255 becomes 1.
            Assert.Equal(new Color(1, 0, 51 / 255.0, 51 / 255.0), System.Drawing.Color.FromArgb(51, 255, 0, 51).ToXfColor());

            var page = new ContentPage { Content = new BoxView() };
            // A page not yet laid out counts as portrait.
            Assert.Equal(DeviceOrientation.Portrait, page.GetOrientation());
            page.Layout(new Rectangle(0, 0, 640, 360));
            ((View)page.Content).Layout(new Rectangle(0, 0, 100, 100));
            // 640 by 360 is landscape, and a 100 by 100 square is portrait.
            Assert.Equal((DeviceOrientation.Landscape, DeviceOrientation.Portrait), (page.GetOrientation(), ((View)page.Content).GetOrientation()));
        }

        [Fact]
        public void SayHello_LoadAssemblyRecordsNoVersionWithoutAppVersionService()
        {
            List<string> lines = TestPlatform.Traced(() => Main.Loop.Invoke(() => SayHello.LoadAssembly(typeof(ZalridexApp))));

            Assert.Contains(lines, l => l.Contains("Warning") && l.Contains("build number/version returns null"));
            Assert.Contains(lines, l => l.Contains("Important") && l.Contains("Pelranix.Components.Extensions.Xf.Loadassembly"));
            // The private static field is read by reflection and is expected to hold n.a. when no
            // version service is available.
            Assert.Equal("n.a.", typeof(Pelranix.Components.Extensions.Tracing.TraceX).GetField("s_XfVersionString", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        }
    }
}
