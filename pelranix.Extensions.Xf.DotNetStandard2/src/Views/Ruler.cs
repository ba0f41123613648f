/*
 * Draws a ruler of tick marks as BoxViews on an AbsoluteLayout, one position per unit along the
 * width (horizontal) or the height (vertical). The user can drag the marks across the ruler. SetUi
 * rebuilds every mark from scratch. It runs on each size change and whenever the orientation,
 * thickness or either bar flag changes. The ruler's other axis is fixed at 100 units.
 */
using Xamarin.Forms;
using Pelranix.Components.Extensions.Code.Enums;

namespace Pelranix.Components.Extensions.Views
{
	public class Ruler : ContentView
	{
		private AbsoluteLayout m_InnerCanvas;
		private RulerOrientationEnum m_Orientation = RulerOrientationEnum.Horizontal;
		private double m_BarThickness = 1;
		private bool m_EnableBarAtEveryInt = false;
		private bool m_EnableBarAtHalfInt = false;

		public RulerOrientationEnum Orientation
		{
			get
			{
				return m_Orientation;
			}
			set
			{
				m_Orientation = value;
				this.SetUi();
			}
		}

		public double BarThickness
		{
			get
			{
				return m_BarThickness;
			}
			set
			{
				if (value != m_BarThickness)
				{
					m_BarThickness = value;
					this.SetUi();
					this.OnPropertyChanged("BarThickness");
				}
			}
		}

		public bool EnableBarAtEveryInt
		{
			get
			{
				return m_EnableBarAtEveryInt;
			}
			set
			{
				if (value != m_EnableBarAtEveryInt)
				{
					m_EnableBarAtEveryInt = value;
					this.SetUi();
					this.OnPropertyChanged("EnableBarAtEveryInt");
				}
			}
		}

		public bool EnableBarAtHalfInt
		{
			get
			{
				return m_EnableBarAtHalfInt;
			}
			set
			{
				if (value != m_EnableBarAtHalfInt)
				{
					m_EnableBarAtHalfInt = value;
					this.SetUi();
					this.OnPropertyChanged("EnableBarAtHalfInt");
				}
			}
		}

		/// <summary>
		/// Defaults are a thickness of 1, no bars at odd units and no half-unit bars.
		/// </summary>
		public Ruler() : this(1, false, false) { }

		public Ruler(double barThickness, bool enableBarAtEveryInt, bool enableBarAtHalfInt)
		{
			m_EnableBarAtEveryInt = enableBarAtEveryInt;
			m_EnableBarAtHalfInt = enableBarAtHalfInt;
			m_BarThickness = barThickness;
			m_InnerCanvas = new AbsoluteLayout();
			this.BackgroundColor = Color.FromRgba(0, 0, 128, 128);
			this.Content = m_InnerCanvas;

			this.SizeChanged += this.Ruler_SizeChanged;
			var panGesture = new PanGestureRecognizer();
			panGesture.PanUpdated += this.PanGesture_PanUpdated;
			this.GestureRecognizers.Add(panGesture);
		}

		/// <summary>
		/// These hold the content's translation at the end of the last pan; each new pan adds its
		/// total offset to them.
		/// </summary>
		double x;
		double y;

		private void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					// Marks move only across the ruler: a horizontal ruler shifts up or down, and
					// a vertical one shifts left or right.
					if (this.Orientation == RulerOrientationEnum.Horizontal){
						Content.TranslationY = y + e.TotalY;
					}else{
						Content.TranslationX = x + e.TotalX;
					}
					break;
				case GestureStatus.Completed:
					x = Content.TranslationX;
					y = Content.TranslationY;
					break;
					
			}
		}

		private void Ruler_SizeChanged(object sender, System.EventArgs e)
		{
			SetUi();
		}

		private void SetUi()
		{
			m_InnerCanvas.Children.Clear();
			
			double dimension;
			if (this.Orientation == RulerOrientationEnum.Horizontal)
			{
				// Before the first layout, Width and Height are not positive, so the loop draws
				// nothing; SizeChanged draws again once a size is known.
				dimension = this.Width;
				this.HeightRequest = 100;
				m_InnerCanvas.HeightRequest = 100;
			}
			else
			{
				dimension = this.Height;
				this.WidthRequest = 100;
				m_InnerCanvas.WidthRequest = 100;
			}
			
			// Each whole unit gets at most one mark, plus a mark at i + 0.5 when
			// EnableBarAtHalfInt is set.
			for (int i = 0; i < dimension; i ++)
			{
				for (int halfI = 0; halfI < (EnableBarAtHalfInt ? 2 : 1); halfI ++ )
				{
					double length;
					double thickness = this.BarThickness;
					// The length comes from the first rule that matches, from the coarsest step
					// down. For example, i = 150 is not a multiple of 500 or 100 but is a multiple
					// of 50, so its length is 25. An odd unit such as i = 7 gets 1.5, or no mark
					// at all.
					if (halfI > 0)
					{
						length = .5;
					}
					else if (i % 500 == 0)
					{
						length = 100;
					}
					else if (i % 100 == 0)
					{
						length = 50;
					}
					else if (i % 50 == 0)
					{
						length = 25;
					}
					else if (i % 10 == 0)
					{
						length = 10;
					}
					else if (i % 2 == 0)
					{
						length = 2;
					}
					else if (this.EnableBarAtEveryInt)
					{
						length = 1.5;
					}
					else
					{
						length = 0;
					}

					if (length > 0)
					{
						Color color;

						// Every multiple of 10 is red. Other whole-unit marks are gray, and
						// half-unit marks are black.
						if (halfI > 0)
						{
							color = Color.Black;
						}
						else if (i % 100 == 0)
						{
							color = Color.Red;
						}
						else if (i % 20 == 0)
						{
							color = Color.Red;
						}
						else if (i % 10 == 0)
						{
							color = Color.Red;
						}
						else
						{
							color = Color.Gray;
						}

						var box = new BoxView();
						box.Color = color;

						if (Orientation == RulerOrientationEnum.Horizontal)
						{
							// Each mark starts at the edge (0) and extends inward by its length,
							// with its thickness running along the ruler.
							AbsoluteLayout.SetLayoutBounds(box, new Rectangle(i + halfI * 0.5, 0, thickness, length));
						}
						else
						{
							AbsoluteLayout.SetLayoutBounds(box, new Rectangle(0, i + halfI * 0.5, length, thickness));
						}
						m_InnerCanvas.Children.Add(box);
					}

				}
				
			}
		}
	}
}
