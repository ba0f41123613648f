// Stand-in for Telerik's RadRadialGauge and its needle and shape indicators: the gauge holds its
// indicators as children (so they inherit the BindingContext); an indicator keeps Value, Size and Fill.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataVisualization.Gauges
{
	[ContentProperty(nameof(Indicators))]
	public class RadRadialGauge : Grid
	{
		public IList<View> Indicators => Children;
	}

	public abstract class GaugeIndicator : View
	{
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(GaugeIndicator), 0d);
		public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(double), typeof(GaugeIndicator), 10d);
		public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Color), typeof(GaugeIndicator), Color.Default);

		public double Value
		{
			get => (double)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		public double Size
		{
			get => (double)GetValue(SizeProperty);
			set => SetValue(SizeProperty, value);
		}

		public Color Fill
		{
			get => (Color)GetValue(FillProperty);
			set => SetValue(FillProperty, value);
		}
	}

	public class GaugeNeedleIndicator : GaugeIndicator
	{
	}

	public class GaugeShapeIndicator : GaugeIndicator
	{
	}
}
