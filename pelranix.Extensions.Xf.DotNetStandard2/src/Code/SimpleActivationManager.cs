/*
 * Watches taps on four near-invisible corner buttons placed on an AbsoluteLayout and raises
 * SecretActivated when they are tapped in the order of the activation phrase. m_CurrentCornersLeft
 * holds the corners still expected, and each correct tap removes its front item. A wrong tap, a
 * finished sequence or a Tick2 from the reset timer calls Reset, which refills the list from the
 * phrase. Each correct tap restarts that 10-second timer, so a pause that long between taps starts
 * the sequence over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelranix.Components.Extensions.Code.EventArguments;
using Pelranix.Components.Extensions.Code.Enums;
using Pelranix.Components.Extensions.Views;
using Xamarin.Forms;
using Pelranix.Components.Extensions.Helpers;

namespace Pelranix.Components.Extensions.Code
{
    public class SimpleActivationManager
    {
        #region "Events and Eventargs"
        public event EventHandler<EventArgs> SecretActivated;

        protected void OnSecretActivated()
        {
            if (SecretActivated != null) SecretActivated(this, new EventArgs());
        }
        #endregion "Events and Eventargs"

        #region "Constructors"
        public SimpleActivationManager()
        {
            m_Buttons = new Dictionary<SecretActivationCorner, SimpleInvisibleButton>();
            m_InvisibleColors = new Dictionary<SecretActivationCorner, Color>();
            m_CurrentCornersLeft = new List<SecretActivationCorner>();
            // Must be set before Reset runs below, because Reset passes the phrase to AddRange,
            // which throws on null.
            m_CurrentActivationPhrase = DefaultTopLeftCrossTopRight;
            m_ResetTimer = new Timer();
            m_ResetTimer.Interval = TimeSpan.FromSeconds(10);
            m_ResetTimer.Tick2 += new EventHandler<Timer.Tick2EventArgs>(ResetTimer_Tick2);

            Reset();
        }

        #endregion "Constructors"

        #region "Private fields"
        private Dictionary<SecretActivationCorner, SimpleInvisibleButton> m_Buttons;
        private Dictionary<SecretActivationCorner, Color> m_InvisibleColors;
        private IEnumerable<SecretActivationCorner> m_CurrentActivationPhrase;
        /// <summary>
        /// Index 0 is the corner expected next; the list is a copy refilled from
        /// m_CurrentActivationPhrase on every Reset.
        /// </summary>
        private List<SecretActivationCorner> m_CurrentCornersLeft;
        private Timer m_ResetTimer;
        #endregion "Private fields"

        #region "Public fields"
        public static readonly SecretActivationCorner[] DefaultTopLeftCrossTopRight = new SecretActivationCorner[] {   SecretActivationCorner.TopLeft,
                                                                                                               SecretActivationCorner.BottomRight,
                                                                                                               SecretActivationCorner.TopRight,
                                                                                                               SecretActivationCorner.BottomLeft };
        #endregion "Public fields"

        #region "Public functions"
        /// <summary>
        /// Every call adds four new buttons; m_Buttons then refers only to the latest button for
        /// each corner, so SetInvisibleColor recolours only those.
        /// </summary>
        public void AddButtonsToAbsoluteLayout(AbsoluteLayout absoluteLayout) {
            AddButton(absoluteLayout, SecretActivationCorner.TopLeft);
            AddButton(absoluteLayout, SecretActivationCorner.TopRight);
            AddButton(absoluteLayout, SecretActivationCorner.BottomLeft);
            AddButton(absoluteLayout, SecretActivationCorner.BottomRight);
        }

        public void SetInvisibleColor(SecretActivationCorner corner, Color color)
        {
            // The colour is stored so buttons added later pick it up. Its alpha is scaled by
            // 1/256, so an opaque colour (alpha 1.0) ends up with an alpha of about 0.0039.
            m_InvisibleColors[corner] = color;
            if (m_Buttons.ContainsKey(corner)) m_Buttons[corner].BackgroundColor = color.MultiplyAlpha(1.0 / 256.0);
        }

        public void SetSecretActiviation(IEnumerable<SecretActivationCorner> activationPhrase) {
            // Progress is not reset here; the new phrase is copied in only at the next Reset, so a
            // sequence already under way is still checked against the old one.
            m_CurrentActivationPhrase = activationPhrase;
        }

        public void Reset()
        {
            m_ResetTimer.Stop();
            m_CurrentCornersLeft.Clear();
            m_CurrentCornersLeft.AddRange(m_CurrentActivationPhrase);
        }
        #endregion "Public functions"

        #region "Private functions"
        private void AddButton(AbsoluteLayout absoluteLayout, SecretActivationCorner corner)
        {
            var button = new SimpleInvisibleButton();
            // With all flags proportional, each rectangle below is a fraction of the layout: width
            // and height 0.1 give 10% of each side, and an x or y of 1 puts the button flush
            // against the right or bottom edge.
            AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.All);

            if (m_InvisibleColors.ContainsKey(corner)) button.BackgroundColor = m_InvisibleColors[corner].MultiplyAlpha(1.0 / 256.0);

            switch (corner)
            {
                case SecretActivationCorner.TopLeft:
                    button.Touched += BtnTopLeft_Touched;
                    AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0, 0, 0.1, 0.1));
                    break;
                case SecretActivationCorner.TopRight:
                    button.Touched += BtnTopRight_Touched;
                    AbsoluteLayout.SetLayoutBounds(button, new Rectangle(1, 0, 0.1, 0.1));
                    break;
                case SecretActivationCorner.BottomRight:
                    button.Touched += BtnBottomRight_Touched;
                    AbsoluteLayout.SetLayoutBounds(button, new Rectangle(1, 1, 0.1, 0.1));
                    break;
                case SecretActivationCorner.BottomLeft:
                    button.Touched += BtnBottomLeft_Touched;
                    AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0, 1, 0.1, 0.1));
                    break;
            }
            absoluteLayout.Children.Add(button);
            m_Buttons[corner] = button;
        }

        private void CornerTouched(SecretActivationCorner corner)
        {
            // Only reached when the phrase is empty. Then every tap just resets, and
            // SecretActivated never fires.
            if (m_CurrentCornersLeft == null || m_CurrentCornersLeft.Count == 0)
            {
                Reset();
                return;
            }

            // With the default phrase, tapping TopLeft leaves [BottomRight, TopRight, BottomLeft].
            // Tapping TopRight next fails here and resets, and that tap does not count as the
            // start of a new attempt.
            if (m_CurrentCornersLeft[0] == corner)
            {
                // Stop then Start restarts the countdown, so the 10 seconds are measured from the
                // latest correct tap.
                m_ResetTimer.Stop();
                m_ResetTimer.Start();
                m_CurrentCornersLeft.RemoveAt(0);

                if (m_CurrentCornersLeft.Count == 0)
                {
                    // Progress is reset before handlers run, so the next tap starts a fresh
                    // sequence.
                    Reset();
                    OnSecretActivated();
                }
            }
            else Reset();
        }
        #endregion "Private functions"

        #region 'Events from buttons'
        private void BtnTopLeft_Touched(object sender, TouchedEventArgs e)
        {
            CornerTouched(SecretActivationCorner.TopLeft);
        }
        private void BtnTopRight_Touched(object sender, TouchedEventArgs e)
        {
            CornerTouched(SecretActivationCorner.TopRight);
        }
        private void BtnBottomRight_Touched(object sender, TouchedEventArgs e)
        {
            CornerTouched(SecretActivationCorner.BottomRight);
        }
        private void BtnBottomLeft_Touched(object sender, object e)
        {
            CornerTouched(SecretActivationCorner.BottomLeft);
        }
        #endregion 'Events from buttons'

        #region 'Events from Timer'
        private void ResetTimer_Tick2(object sender, Timer.Tick2EventArgs e)
        {
            Reset();
        }
        #endregion 'Events from Timer'
    }
}
