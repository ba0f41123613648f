/*
 * Checks the hidden corner-tap activation in its three forms: a view, a page, and a manager that
 * adds its buttons to a given layout. Create wires a counter to SecretActivated and returns the
 * layout holding the four invisible corner buttons; Tap finds each button by its layout position
 * and raises its tap. Creating and tapping run through the main loop, and one test reads the
 * private reset timer by reflection to shorten it.
 */
using System.Reflection;
using FormsHost;
using Pelranix.Components.Extensions.Code;
using Pelranix.Components.Extensions.Code.Enums;
using Pelranix.Components.Extensions.Pages;
using Pelranix.Components.Extensions.Views;
using Xamarin.Forms;
using Xunit;
using Timer = Pelranix.Components.Extensions.Helpers.Timer;

namespace Zalridex.Tests.Xf
{
    /// <summary>The main thread of the run's platform.</summary>
    internal static class Main
    {
        /// <summary>
        /// Every Xf test class here runs its work on the main thread through this loop's Invoke.
        /// </summary>
        public static readonly MainLoop Loop = HostPlatform.Init();

    }

    public class ActivationTests
    {
        private const SecretActivationCorner TL = SecretActivationCorner.TopLeft, TR = SecretActivationCorner.TopRight,
            BR = SecretActivationCorner.BottomRight, BL = SecretActivationCorner.BottomLeft;

        public static TheoryData<string> Forms => new TheoryData<string> { "view", "page", "manager" };

        /// <summary>One of the three forms, its corner buttons' layout and a count of its activations.</summary>
        private static (object form, AbsoluteLayout corners, Func<int> activations) Create(string form)
        {
            int count = 0;
            // The closure shares count with the returned function, so the function reads the
            // latest number of activations.
            EventHandler<EventArgs> activated = (s, e) => count++;
            switch (form)
            {
                case "view":
                    var view = new SimpleActivation();
                    view.SecretActivated += activated;
                    return (view, (AbsoluteLayout)view.Content, () => count);
                case "page":
                    var page = new SimpleSecretActivationPage();
                    page.SecretActivated += activated;
                    return (page, (AbsoluteLayout)page.Content, () => count);
                default:
                    var manager = new SimpleActivationManager();
                    var layout = new AbsoluteLayout();
                    manager.AddButtonsToAbsoluteLayout(layout);
                    manager.SecretActivated += activated;
                    return (manager, layout, () => count);
            }
        }

        /// <summary>Taps the invisible buttons placed at these corners, as a finger would.</summary>
        private static void Tap(AbsoluteLayout corners, params SecretActivationCorner[] sequence)
        {
            foreach (var corner in sequence)
            {
                // Corners map to layout positions: TL (0,0), TR (1,0), BR (1,1), BL (0,1).
                var at = new Point(corner == TR || corner == BR ? 1 : 0, corner == BL || corner == BR ? 1 : 0);
                var button = corners.Children.Single(c => AbsoluteLayout.GetLayoutBounds(c).Location == at);
                button.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(button);
            }
        }

        [Theory]
        [MemberData(nameof(Forms))]
        public void Corners_FireOnlyInPhraseOrder_WrongTapStartsOver(string form)
        {
            Main.Loop.Invoke(() =>
            {
                var (_, corners, activations) = Create(form);

                // The full phrase is TL, BR, TR, BL; three of its four steps fire nothing.
                Tap(corners, TL, BR, TR);
                Assert.Equal(0, activations());
                Tap(corners, BL);
                Assert.Equal(1, activations());

                // The wrong TL drops the progress and is no first step: TR, BL then don't finish.
                Tap(corners, TL, BR, TL, BR, TR, BL);
                Assert.Equal(1, activations());
                Tap(corners, TL, BR, TR, BL);
                Assert.Equal(2, activations());
            });
        }

        [Theory]
        [MemberData(nameof(Forms))]
        public void Corners_PauseOfResetIntervalStartsOver(string form)
        {
            var (instance, corners, activations) = Main.Loop.Invoke(() => Create(form));
            // The field is private; its value is read so the test can check and change the
            // interval.
            var timer = (Timer)instance.GetType().GetField("m_ResetTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(instance);
            Assert.Equal(TimeSpan.FromSeconds(10), timer.Interval);
            // Ten seconds shortened, so the test needn't wait them.
            timer.Interval = TimeSpan.FromMilliseconds(100);

            Main.Loop.Invoke(() => Tap(corners, TL, BR, TR));
            // The timer stopping within three seconds marks the reset after the pause, so the lone
            // BL afterwards finishes nothing.
            Assert.True(TestPlatform.WaitFor(() => !timer.Enabled, 3));
            Main.Loop.Invoke(() => Tap(corners, BL));

            Assert.Equal(0, activations());
            // A fresh full phrase still works after the reset.
            Main.Loop.Invoke(() => Tap(corners, TL, BR, TR, BL));
            Assert.Equal(1, activations());
        }
    }
}
