// Example for 005 on the stand-in phone platform (stubs/FormsHost): a small app whose page holds
// the library's controls; the user's touches are typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FormsHost;
using Pelranix.Components.Extensions.CustomRenderers;
using Pelranix.Components.Extensions.Views;
using Pelranix.Components.Extensions.Xf.Applications;
using Pelranix.Components.Extensions.Xf.CustomRenderers;
using Pelranix.Components.XamarinExtensions.Extensions;
using Xamarin.Forms;
using Timer = Pelranix.Components.Extensions.Helpers.Timer;

// Init starts the main thread; Forms objects below are made and used on it through loop.Invoke,
// which blocks until the work is done.
var loop = HostPlatform.Init();
ExampleApp app = null;
// Creating, starting and wiring the app in one Invoke means the command loop starts only after the
// ruler is laid out and the renderers are connected.
loop.Invoke(() =>
{
    Pelranix.Components.Extensions.Xf.SayHello.LoadAssembly(typeof(ExampleApp));
    app = new ExampleApp();
    app.SendStart();
    // The platform's part: it gives the ruler its place on the screen and connects the renderers.
    app.Page.Ruler.Layout(new Rectangle(20, 60, 320, 100));
    CameraRenderer.Connect(app.Page.Camera);
    PlayerRenderer.Connect(app.Page.Player);
});
Console.WriteLine("005 example started on the stand-in platform. Type 'help' for the commands.");
// Each command runs on the main thread; an exception from Command, such as a bad ruler number, is
// rethrown here by Invoke.
FormsHost.Program.CommandLoop(loop, (command, arg) => loop.Invoke(() => app.Page.Command(command, arg)));

class ExampleApp : LocalizationApplication
{
    public override List<string> AvailableLanguages { get; } = new List<string> { "de", "en" };
    public override string DefaultLanguage => "de";
    public override bool DoBeforeCreateAfterMainwindow_AtStartUp => true;
    /// <summary>
    /// Valid once MainPage holds the ExamplePage from CreateMainPage; a null MainPage gives null
    /// and any other page makes the cast throw.
    /// </summary>
    public ExamplePage Page => (ExamplePage)MainPage;

    public ExampleApp()
    {
        // Page is read each time the event fires, so the handler reaches whatever page MainPage
        // holds at that moment.
        LanguageChanged += (s, e) => Page.ShowLanguage(CurrentLanguage);
    }

    protected override Page CreateMainPage() => new ExamplePage(this);
}

class ExamplePage : ContentPage
{
    /// <summary>
    /// Returned for help and for any word the switch in Command does not handle.
    /// </summary>
    private const string Help =
@"commands: show, tap <button text or x:Name>, wait <seconds>, quit, and
  corner <TopLeft|TopRight|BottomRight|BottomLeft>   tap a corner of the secret activation
  ruler [dy]                the ruler's bars; with dy: drag its content dy across
  markup                    the label's spans and underlined text (after RefreshUi)
  capture                   take a picture with the camera
  play                      play the media player's sound from its start";

    /// <summary>
    /// These are public so the startup code can lay out the ruler and connect the camera and player
    /// renderers.
    /// </summary>
    public readonly SimpleActivation Activation = new SimpleActivation();
    public readonly Ruler Ruler = new Ruler(1, true, false);
    public readonly LabelEx Markup = new LabelEx();
    public readonly Camera Camera = new Camera { OutputPath = Path.Combine(Path.GetTempPath(), "xf-example") + "/" };
    public readonly MediaPlayer Player = new MediaPlayer();
    private readonly Label m_Secret = new Label { Text = "Geheimmodus: aus" };
    private readonly Label m_Ticks = new Label { Text = "Timer: 0 s" };
    private readonly Label m_Photo = new Label { Text = "Foto: -" };
    private readonly Label m_Sound = new Label();
    private readonly Label m_Language = new Label();
    private readonly Timer m_Timer = new Timer { Interval = TimeSpan.FromSeconds(1) };
    private int m_TickCount;

    public ExamplePage(ExampleApp app)
    {
        // The tags give bold, underlined and italic text and a line break; the markup command
        // lists the spans and underlined ranges they produce.
        Markup.SetFormattedText("[b]Zalridex[/b] Grill[br][u]Soll[/u] 120 °C, [i]Ist[/i] [u]95 °C[/u]", new FormattedTextSettings { ParagraphMargin = 6 });
        Activation.SecretActivated += (s, e) =>
        {
            m_Secret.Text = "Geheimmodus: an";
            Console.WriteLine("[activation] corners entered in order: secret activated");
        };
        // The count is raised before it is shown, so the first tick reads 1 s.
        m_Timer.Tick += (s, e) => m_Ticks.Text = $"Timer: {++m_TickCount} s";
        m_Timer.Start();
        var timerButton = new Button { Text = "Timer stoppen" };
        timerButton.Clicked += (s, e) =>
        {
            if (m_Timer.Enabled) m_Timer.Stop(); else m_Timer.Start();
            timerButton.Text = m_Timer.Enabled ? "Timer stoppen" : "Timer starten";
        };
        var languageButton = new Button { Text = "Sprache/Language" };
        // The language label is updated by the app's LanguageChanged handler, not here.
        languageButton.Clicked += (s, e) => app.NextLanguage();
        Camera.PictureTaken += (s, e) =>
        {
            m_Photo.Text = "Foto: " + Path.GetFileName(e.FileName);
            Console.WriteLine("[camera] picture taken: " + e.FileName);
        };
        // With PlayerRenderer every source is two seconds long, so this reads 2 s.
        Player.Prepared += (s, e) => m_Sound.Text = $"Ton: bereit ({Player.Duration.TotalSeconds} s)";
        Player.Completion += (s, e) =>
        {
            m_Sound.Text = "Ton: zu Ende gespielt";
            Console.WriteLine("[player] completed");
        };
        // Asked before the renderer is there: the player keeps both until it is initialized.
        Player.OpenVideoPath("Sounds/start.mp3");
        Player.Start();

        var content = new StackLayout
        {
            Padding = 20,
            Children = { new Label { Text = "Pelranix Xamarin.Forms" }, Markup, Ruler, m_Ticks, timerButton, Camera, m_Photo, Player, m_Sound, m_Secret, m_Language, languageButton }
        };
        // The activation is added after the stack in the same Grid cell, so it lies above the
        // stack and gets the corner taps.
        Content = new Grid { Children = { content, Activation } };
    }

    public void ShowLanguage(string language) => m_Language.Text = language == "de" ? "Sprache: Deutsch" : "Language: English";

    public string Command(string command, string arg)
    {
        switch (command)
        {
            // The corner name is appended to m_Btn, so corner TopLeft taps m_BtnTopLeft.
            case "corner": return Screen.Tap("m_Btn" + arg);
            case "capture": Camera.CapturePhoto(); return "capture";
            case "play":
                // With PlayerRenderer, rewinding first makes play after completion run the whole
                // two seconds again; while already playing, it only jumps back to the start.
                Player.SeekTo(TimeSpan.Zero);
                Player.Start();
                return "play";
            case "markup":
                Markup.RefreshUi();
                string text = Markup.FormattedText.ToString();
                var spans = Markup.FormattedText.Spans.Where(s => s.Text.Length > 0).Select(s => (s.FontAttributes == FontAttributes.None ? "" : s.FontAttributes + " ") + "\"" + s.Text.Replace("\n", "\\n") + "\"");
                return "spans: " + string.Join(" | ", spans) + Environment.NewLine
                    + "underlined: " + string.Join(", ", Markup.ExtendedAttributes.Ranges.Select(r => "\"" + text.Substring(r.Start, r.End - r.Start) + "\""));
            case "ruler":
                if (arg.Length > 0)
                {
                    // Single throws unless the ruler has exactly one pan recognizer; one pan of dy
                    // is then sent as start, move and completion.
                    var pan = Ruler.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
                    pan.SendPanStarted(Ruler, 1);
                    // Parsed with the invariant culture, so 12.5 is read with a point as the
                    // decimal separator whatever the system culture.
                    pan.SendPan(Ruler, 0, double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), 1);
                    pan.SendPanCompleted(Ruler, 1);
                }
                var bars = ((AbsoluteLayout)Ruler.Content).Children;
                // The content is an AbsoluteLayout of BoxView bars; its TranslationY shows how far
                // it now sits moved.
                return $"ruler {Ruler.Width} x {Ruler.Height}: {bars.Count} bars ({bars.Count(b => ((BoxView)b).Color == Color.Red)} red), content moved {Ruler.Content.TranslationY} across";
        }
        return Help;
    }
}
