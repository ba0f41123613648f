// Example for 003: plays the Android head's part on the Android stand-in (stubs/Android) and
// prints what the stand-in recorded.
using System;
using System.Linq;
using Android.Views;
using Pelranix.Components.Extensions.DependencyServices;
using Pelranix.Components.Extensions.Tracing;
using Pelranix.Components.Extensions.Xf.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

TraceX.CallWriteLinePraeFunctions = true;
TraceX.AddWriteLinePraeFunction((level, message, category, argument, exp, sender, id, idGroup, onlyToIdTrace) =>
{
    // Only entries at Important level and above are echoed, with the exception's message appended
    // when one is passed.
    if (level >= TraceXLevel.Important) Console.WriteLine($"trace {level}: {category} | {message} {exp?.Message}");
});

var activity = new MainActivity();
// Forms.Init comes first: it keeps the activity as Forms.Context and sets the platform services
// that the DependencyService lookup below uses.
Forms.Init(activity, null);
Pelranix.Components.Extensions.Droid.SayHello.LoadAssembly(activity, typeof(MainActivity));

// A whole layout object is assigned so the flag takes effect; KeepScreenOn gives a known starting
// flag, so the two prints show what Hide and Show change.
activity.Window.Attributes = new WindowManagerLayoutParams { Flags = WindowManagerFlags.KeepScreenOn };
StatusBarVisibility.Hide();
Console.WriteLine($"status bar hidden: window flags {activity.Window.Attributes.Flags}");
StatusBarVisibility.Show();
Console.WriteLine($"status bar shown:  window flags {activity.Window.Attributes.Flags}");

ISounds sounds = DependencyService.Get<ISounds>();
sounds.KeyboardClick();
// The click is read back from the list of sound effects that the activity's content view keeps.
Console.WriteLine($"sound effects played: {string.Join(", ", activity.FindViewById<Android.Views.View>(Android.Resource.Id.Content).PlayedSoundEffects)}");
sounds.Vibrate(300);
sounds.Vibrate(0);
var vibrator = (Android.OS.Vibrator)activity.GetSystemService(Android.Content.Context.VibratorService);
// The vibrator holds each effect it was given, so this shows which of the two calls reached it.
Console.WriteLine($"vibrations: {string.Join(", ", vibrator.Vibrations.Select(v => v.Duration + " ms"))}");

var label = new Label { Text = "Grill" };
label.Effects.Add(new ShadowEffect { Radius = 4, DistanceX = 2, DistanceY = 3, Color = Color.DarkRed });
var renderer = new LabelRenderer();
// SetElement makes the renderer the label's effect control provider, so the ShadowEffect added
// earlier gets the renderer's TextView, whose shadow layer is printed next.
renderer.SetElement(label);
Console.WriteLine($"shadow layer: radius {renderer.Control.ShadowRadius}, dx {renderer.Control.ShadowDx}, dy {renderer.Control.ShadowDy}, colour {renderer.Control.ShadowColor}");

class MainActivity : FormsAppCompatActivity
{ }
