/*
 * Raises SecretActivated when the user touches the screen corners in a set order. Reset copies the
 * expected order into m_CurrentCornersLeft. Each correct touch removes the head of that list and
 * restarts a 10-second timer whose tick calls Reset, so a pause that long discards progress. A
 * wrong touch calls Reset immediately.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Pelranix.Components.Extensions.Code.Enums;
using Pelranix.Components.Extensions.Helpers;

namespace Pelranix.Components.Extensions.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SimpleSecretActivationPage : ContentPage
	{
		public static readonly SecretActivationCorner[] DefaultTopLeftCrossTopRight =
			new SecretActivationCorner[]
			{ SecretActivationCorner.TopLeft,
				SecretActivationCorner.BottomRight,
				SecretActivationCorner.TopRight,
				SecretActivationCorner.BottomLeft};

		/// <summary>
		/// The next Reset reads this phrase; changing it does not alter an attempt already in
		/// progress.
		/// </summary>
		private IEnumerable<SecretActivationCorner> m_CurrentActivationPhrase;
		private List<SecretActivationCorner> m_CurrentCornersLeft;
		private Timer m_ResetTimer;
		public event EventHandler<EventArgs> SecretActivated;

		protected void OnSecretActivated()
		{
			if (SecretActivated != null)
			{
				SecretActivated(this, new EventArgs());
			}
		}
		public SimpleSecretActivationPage()
		{
			m_CurrentCornersLeft = new List<SecretActivationCorner>();
			m_CurrentActivationPhrase = DefaultTopLeftCrossTopRight;
			InitializeComponent();

			m_ResetTimer = new Timer();
			m_ResetTimer.Interval = TimeSpan.FromSeconds(10);
			m_ResetTimer.Tick2 += this.ResetTimer_Tick2;
			// This call must come after the timer is created, because Reset calls
			// m_ResetTimer.Stop.
			Reset();
		}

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

		/// <summary>
		/// Only the head of the list is compared. With the default phrase, TopLeft then TopLeft
		/// resets on the second touch without counting it, so the user must begin again with
		/// TopLeft.
		/// </summary>
		private void CornerTouched(SecretActivationCorner corner)
		{
			// This is reached only when the phrase is empty, and an empty phrase never activates.
			if (m_CurrentCornersLeft.Count == 0)
			{
				Reset();
				return;
			}

			if (m_CurrentCornersLeft[0] == corner)
			{
				m_ResetTimer.Stop();
				m_ResetTimer.Start();

				m_CurrentCornersLeft.RemoveAt(0);
				if (m_CurrentCornersLeft.Count == 0)
				{
					// Reset runs before the event is raised, so a handler sees a fresh attempt and
					// a stopped timer.
					Reset();
					OnSecretActivated();
				}
			}
			else
			{
				Reset();
			}
		}

		private void BtnTopLeft_Touched(object sender, Code.EventArguments.TouchedEventArgs e)
		{
			CornerTouched(SecretActivationCorner.TopLeft);
		}

		private void BtnTopRight_Touched(object sender, Code.EventArguments.TouchedEventArgs e)
		{
			CornerTouched(SecretActivationCorner.TopRight);
		}

		private void BtnButtomRight_Touched(object sender, Code.EventArguments.TouchedEventArgs e)
		{
			CornerTouched(SecretActivationCorner.BottomRight);
		}

		private void BtnBottomLeft_Touched(object sender, object e)
		{
			CornerTouched(SecretActivationCorner.BottomLeft);
		}

		private void ResetTimer_Tick2(object sender, Timer.Tick2EventArgs e)
		{
			Reset();
		}

		
	}
}
