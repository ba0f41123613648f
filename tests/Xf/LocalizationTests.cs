/*
 * Checks start-up and language switching of a localization application, using a small subclass
 * that logs each language change, and each change by the user, into Events. Run builds it on the
 * fixture's main loop and afterwards makes the fixture's app current again.
 */
using Pelranix.Components.Extensions.Xf.Applications;
using Xamarin.Forms;
using Xunit;
using Zalridex.Tests.App;

namespace Zalridex.Tests.Xf
{
    /// <summary>Each test makes its own application for a moment, then the run's app is the current one again.</summary>
    [Collection("App")]
    public class LocalizationTests
    {
        private readonly AppFixture m_App;

        public LocalizationTests(AppFixture app) { m_App = app; }

        private sealed class Languages : LocalizationApplication
        {
            public readonly List<string> Events = new List<string>();
            public override List<string> AvailableLanguages { get; } = new List<string> { "de", "en", "fr" };
            public override string DefaultLanguage => "de";
            public override bool DoBeforeCreateAfterMainwindow_AtStartUp => true;
            protected override Page CreateMainPage() => new ContentPage { Title = "page in " + CurrentLanguage };

            public Languages()
            {
                LanguageChanged += (s, e) => Events.Add(CurrentLanguage);
                LanguageChangedByUser += (s, e) => Events.Add("by user");
            }
        }

        private Languages Run(Action<Languages> action) => m_App.Loop.Invoke(() =>
        {
            var languages = new Languages();
            try { action(languages); }
            finally { Application.Current = m_App.App; }
            return languages;
        });

        [Fact]
        public void Start_CreatesMainPageThenRefreshesLanguage()
        {
            var app = Run(a =>
            {
                Assert.Null(a.MainPage);
                a.SendStart();
            });

            Assert.Equal("page in de", app.MainPage.Title);
            // Starting creates the main page in the default language and raises one language
            // change.
            Assert.Equal(new[] { "de" }, app.Events);
        }

        [Fact]
        public void NextLanguage_WrapsAndRaisesChangesOnlyOnChange()
        {
            var app = Run(a =>
            {
                a.NextLanguage();
                a.NextLanguage(byUser: false);
                a.NextLanguage();
                a.CurrentLanguage = "de";
                a.CurrentLanguage = "it";
                a.NextLanguage(byUser: false);
            });

            // Traced: de to en by user, en to fr not by user, fr wraps to de by user, setting de
            // again raises nothing, it is accepted though not listed, and from it the next
            // language is de.
            Assert.Equal(new[] { "en", "by user", "fr", "de", "by user", "it", "by user", "de" }, app.Events);
        }
    }
}
