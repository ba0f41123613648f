/*
 * Turns an image button into a repeat button that raises Clicked2 with a step factor. A plain
 * click raises factor 1. While the button is held, a timer with a 200 ms interval raises growing
 * factors (1, 2, 4 or 8), based on how long ago the press began. Pressed enlarges and dims the
 * button, records the press time and starts the timer. Released restores the look, stops the timer
 * and clears the time.
 */
using System;

using Xamarin.Forms;

namespace Bravelio.Applications.Zalridex.Controls
{
    public class LongPressImageButton : ImageButton
    {
        public class Clicked2EventArgs : EventArgs
        {
            public double Factor { get; private set; }

            public Clicked2EventArgs(
                double _Factor
                )
            {
                this.Factor = _Factor;
            }
        }

        public event EventHandler<Clicked2EventArgs> Clicked2;

        protected void OnClicked2(double _Factor)
        {
            if (this.Clicked2 != null)
                this.Clicked2(this, new Clicked2EventArgs(_Factor));
        }

        private const double ScaleDefault = 1.15;
        private const double ScalePressed = 1.25;

        /// <summary>
        /// Time the current press began, or null when not pressed; a null value makes Tick raise
        /// nothing.
        /// </summary>
        private DateTime? m_IsPressed = null;
        private Pelranix.Components.Extensions.Helpers.Timer m_LongPressTimer;

        public LongPressImageButton()
        {
            this.InitializeThings();
        }

        private void InitializeThings()
        {
            this.Scale = LongPressImageButton.ScaleDefault;
            this.BackgroundColor = Color.Transparent;

            this.m_LongPressTimer = new Pelranix.Components.Extensions.Helpers.Timer();
            this.m_LongPressTimer.Tick += this.LongPressTimer_Tick;
            this.m_LongPressTimer.Interval = TimeSpan.FromMilliseconds(200);

            this.Clicked += this.LongPressImageButton_Clicked;
            this.Pressed += this.LongPressImageButton_Pressed;
            this.Released += this.LongPressImageButton_Released;
        }

        private void LongPressImageButton_Released(object sender, EventArgs e)
        {
            this.Scale = LongPressImageButton.ScaleDefault;
            this.Opacity = 1;

            this.m_LongPressTimer.Stop();
            // Clearing the time means any tick that still arrives after Stop raises nothing.
            this.m_IsPressed = null;
        }

        private void LongPressImageButton_Pressed(object sender, EventArgs e)
        {
            this.Scale = LongPressImageButton.ScalePressed;
            this.Opacity = 0.9;

            this.m_IsPressed = DateTime.Now;
            this.m_LongPressTimer.Start();
        }

        private void LongPressImageButton_Clicked(object sender, EventArgs e)
        {
            this.OnClicked2(1);
        }

        /// <summary>
        /// Thresholds are checked from longest to shortest, so only the largest factor reached is
        /// raised per tick. Example: after a 2.5 s hold, the 3 s test fails and the 2 s test
        /// passes, so the factor is 4. Under 0.5 s, nothing is raised.
        /// </summary>
        private void LongPressTimer_Tick(object sender, EventArgs e)
        {
            if (this.m_IsPressed.HasValue && this.m_IsPressed.Value.AddSeconds(3) < DateTime.Now)
            {
                this.OnClicked2(8);
                return;
            }

            if (this.m_IsPressed.HasValue && this.m_IsPressed.Value.AddSeconds(2) < DateTime.Now)
            {
                this.OnClicked2(4);
                return;
            }

            if (this.m_IsPressed.HasValue && this.m_IsPressed.Value.AddSeconds(1) < DateTime.Now)
            {
                this.OnClicked2(2);
                return;
            }

            if (this.m_IsPressed.HasValue && this.m_IsPressed.Value.AddSeconds(0.5) < DateTime.Now)
            {
                this.OnClicked2(1);
                return;
            }
        }
    }
}
