/*
 * Provides the corner-sequence activation as a reusable view: touches on the four corner buttons
 * must follow the phrase in order, and completing it raises SecretActivated. m_CurrentCornersLeft
 * holds the corners still expected. A correct touch removes the head and restarts a 10-second
 * timer whose tick calls Reset; a wrong touch calls Reset at once. The InvisibleColor properties
 * tint each button while keeping it almost transparent.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Pelranix.Components.Extensions.Code.Enums;
using Pelranix.Components.Extensions.Helpers;

namespace Pelranix.Components.Extensions.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SimpleActivation : ContentView
	{
		public static readonly SecretActivationCorner[] DefaultTopLeftCrossTopRight =
		                               new SecretActivationCorner[]
		                               { SecretActivationCorner.TopLeft,
											SecretActivationCorner.BottomRight,
											SecretActivationCorner.TopRight,
											SecretActivationCorner.BottomLeft };

		private IEnumerable<SecretActivationCorner> m_CurrentActivationPhrase;
		private List<SecretActivationCorner> m_CurrentCornersLeft;

		private Timer m_ResetTimer;

		public Color InvisibleColorTopLeft
		{
			get { return m_BtnTopLeft.BackgroundColor; }
			// The alpha is scaled by 1/256, so an opaque color ends up at about 0.004 alpha. The
			// getter returns this scaled color, not the value that was assigned.
			set { m_BtnTopLeft.BackgroundColor = value.MultiplyAlpha(1.0 / 256); }
		}

		public Color InvisibleColorTopRight
		{
			get { return m_BtnTopRight.BackgroundColor; }
			set { m_BtnTopRight.BackgroundColor = value.MultiplyAlpha(1.0 / 256); }
		}

		public Color InvisibleColorBottomLeft
		{
			get { return m_BtnBottomLeft.BackgroundColor; }
			set { m_BtnBottomLeft.BackgroundColor = value.MultiplyAlpha(1.0 / 256); }
		}

		public Color InvisibleColorBottomRight
		{
			get { return m_BtnBottomRight.BackgroundColor; }
			set { m_BtnBottomRight.BackgroundColor = value.MultiplyAlpha(1.0 / 256); }
		}

		public event EventHandler<EventArgs> SecretActivated;
		protected void OnSecretActivated()
		{
			if (SecretActivated != null)
			{
				SecretActivated(this, new EventArgs());
			}
		}

		public SimpleActivation()
		{
			m_CurrentCornersLeft = new List<SecretActivationCorner>();
			m_CurrentActivationPhrase = DefaultTopLeftCrossTopRight;
			InitializeComponent();

			m_ResetTimer = new Timer();
			m_ResetTimer.Interval = TimeSpan.FromSeconds(10);
			m_ResetTimer.Tick2 += this.ResetTimer_Tick2;
			// This call must come after the timer is created, because Reset stops the timer and
			// refills the list from the phrase.
			this.Reset();
		}

		/// <summary>
		/// The new phrase takes effect at the next Reset. A null phrase makes that Reset throw from
		/// AddRange.
		/// </summary>
		public void SetSecretActiviation(IEnumerable<SecretActivationCorner> activationPhrase)
		{
			m_CurrentActivationPhrase = activationPhrase;
		}

		public void Reset()
		{
			m_ResetTimer.Stop();
			m_CurrentCornersLeft.Clear();
			m_CurrentCornersLeft.AddRange(m_CurrentActivationPhrase);
		}

		private void CornerTouched(SecretActivationCorner corner)
		{
			if (m_CurrentCornersLeft == null || m_CurrentCornersLeft.Count == 0)
			{
				this.Reset();
				return;
			}

			// A wrong touch does not count as a fresh start. With the default phrase, TopLeft then
			// TopLeft resets, and the next touch must be TopLeft again.
			if (m_CurrentCornersLeft[0] == corner)
			{
				m_ResetTimer.Stop();
				// Restarting the timer makes the 10 seconds count from the latest correct touch.
				m_ResetTimer.Start();

				m_CurrentCornersLeft.RemoveAt(0);
				if (m_CurrentCornersLeft.Count == 0)
				{
					// Reset runs first, so handlers see a full phrase and a stopped timer.
					this.Reset();
					this.OnSecretActivated();
				}
			}
			else
			{
				this.Reset();
			}
		}

		private void BtnTopLeft_Touched(object sender, Code.EventArguments.TouchedEventArgs e)
		{
			this.CornerTouched(SecretActivationCorner.TopLeft);
		}

		private void BtnTopRight_Touched(object sender, Code.EventArguments.TouchedEventArgs e)
		{
			this.CornerTouched(SecretActivationCorner.TopRight);
		}

		private void BtnBottomRight_Touched(object sender, Code.EventArguments.TouchedEventArgs e)
		{
			this.CornerTouched(SecretActivationCorner.BottomRight);
		}

		private void BtnBottomLeft_Touched(object sender, object e)
		{
			this.CornerTouched(SecretActivationCorner.BottomLeft);
		}

		private void ResetTimer_Tick2(object sender, Timer.Tick2EventArgs e)
		{
			this.Reset();
		}
	}
}
