// Stand-in for the phone platform's start of the Zalridex app (what the Android head does):
// loads the libraries, creates the app, sends it the start, and reads the user's touches as
// typed commands on standard input.
using System.Globalization;
using Bravelio.Applications.Zalridex.Applications;
using Bravelio.Applications.Zalridex.Code.WebApi;
using Plugin.BluetoothLE;
using Xamarin.Forms;

namespace FormsHost
{
    public static class Program
    {
        private const string Help =
@"commands:
  show                      the current page as text
  tap <text or x:Name>      tap a button, image button, check box or tapped element
  press <x:Name>            hold a button down
  release <x:Name>          let go of it
  select <row>              select a row (from 1) of the list shown
  wait <seconds>            wait before the next command
  grills                    the stand-in grills and their state
  grill <n> current <°C>    set grill n's current temperature
  grill <n> core <°C>       set grill n's core (meat probe) temperature, -20: no probe
  grill <n> out             take grill n out of range
  grill <n> in              bring grill n back in range
  quit                      end the app
options: --grills <count> (stand-in grills in range at start, default 1), --web <address> (grill web service)";

        public static int Main(string[] args)
        {
            int grills = 1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--grills") grills = int.Parse(args[i + 1]);
                else if (args[i] == "--web") WebDemoConnector.ServiceAddress = args[i + 1];
            }
            StandInGrills.Create(grills);
            // What a grill is told to do (set point, on/off), as its display would show it.
            StandInGrills.LineReceived += (grill, text) =>
            {
                if (!text.StartsWith("G")) Console.WriteLine($"[grill {grill.Index}] received {text}");
            };

            var loop = HostPlatform.Init();
            loop.Invoke(() =>
            {
                Pelranix.Components.Extensions.Xf.SayHello.LoadAssembly(typeof(App));
                var app = new App();
                app.SendStart();
            });
            Console.WriteLine("Zalridex app started on the stand-in platform. Type 'help' for the commands.");
            CommandLoop(loop, (command, arg) =>
            {
                switch (command)
                {
                    case "grills":
                        return string.Join(Environment.NewLine, StandInGrills.All.Select(g =>
                            $"grill {g.Index}: id {g.Uuid}, {(g.InRange ? "in range" : "out of range")}, {(g.SwitchedOn ? "on" : "off")}, nominal {g.Nominal}, current {g.Current}, core {g.Core}"));
                    case "grill":
                        return Grill(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                return null;
            });
            return 0;
        }

        /// <summary>
        /// Reads the typed commands on standard input until "quit" or its end, and runs them
        /// against the app on the main thread; extra (command, argument) answers the host's own
        /// commands, or null for an unknown one.
        /// </summary>
        public static void CommandLoop(MainLoop loop, Func<string, string, string> extra = null)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                Console.WriteLine(Run(loop, line, extra));
            }
            // Quitting sends the app no SendSleep, and no SendSleep or SendResume is ever sent
            // here, while a phone's platform sends them as the app leaves the screen and comes
            // back to it.
            loop.Invoke(() => Application.Current.Quit());
        }

        private static string Run(MainLoop loop, string line, Func<string, string, string> extra)
        {
            string[] parts = line.Split(' ', 2, StringSplitOptions.TrimEntries);
            string arg = parts.Length > 1 ? parts[1] : "";
            try
            {
                switch (parts[0])
                {
                    case "show": return loop.Invoke(Screen.Show);
                    case "tap": return loop.Invoke(() => Screen.Tap(arg));
                    case "press": return loop.Invoke(() => Screen.Press(arg, true));
                    case "release": return loop.Invoke(() => Screen.Press(arg, false));
                    case "select": return loop.Invoke(() => Screen.Select(int.Parse(arg)));
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)));
                        return "waited " + arg + " s";
                    default: return extra?.Invoke(parts[0], arg) ?? Help;
                }
            }
            catch (Exception ex)
            {
                return "error: " + ex.Message;
            }
        }

        private static string Grill(string[] words)
        {
            var grill = words.Length >= 2 ? StandInGrills.Get(int.Parse(words[0])) : null;
            if (grill == null) return Help;
            switch (words[1])
            {
                case "current": grill.Current = int.Parse(words[2], CultureInfo.InvariantCulture); break;
                case "core": grill.Core = int.Parse(words[2], CultureInfo.InvariantCulture); break;
                case "out": grill.InRange = false; break;
                case "in": grill.InRange = true; break;
                default: return Help;
            }
            return $"grill {grill.Index}: {string.Join(' ', words.Skip(1))}";
        }
    }
}
