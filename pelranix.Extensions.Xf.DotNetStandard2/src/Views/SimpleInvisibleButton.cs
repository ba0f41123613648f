/*
 * A nearly invisible, tappable view that raises Touched with its ButtonId and Tag on each tap.
 */
using System;
using Xamarin.Forms;
using Pelranix.Components.Extensions.Code.EventArguments;

namespace Pelranix.Components.Extensions.Views
{
	public class SimpleInvisibleButton : ContentView
	{
		private TapGestureRecognizer m_TapGesture;

		public int ButtonId { get; set; }
		public Object Tag { get; set; }

		public event EventHandler<TouchedEventArgs> Touched;
		protected void OnTouched(int _ButtonId, object tag)
		{
			if (Touched != null)
			{
				Touched(this, new TouchedEventArgs(_ButtonId, tag));
			}
		}

		public SimpleInvisibleButton()
		{
			InitializeThings();
		}

		private void InitializeThings()
		{
			// An alpha of 1 out of 255 makes the view almost transparent rather than fully clear.
			this.BackgroundColor = Color.FromRgba(0, 0, 0, 1);
			m_TapGesture = new TapGestureRecognizer();
			m_TapGesture.Tapped += TapGesture_Tapped;

			GestureRecognizers.Add(m_TapGesture);
		}

		void TapGesture_Tapped(object sender, EventArgs e)
		{
			// ButtonId and Tag are read at tap time, so later changes to them show up in later
			// events.
			OnTouched(ButtonId, Tag);
		}
	}
}
