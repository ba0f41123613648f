// Stand-in for Telerik's RadCheckBox and its IsCheckedChanged event arguments.
using System;
using Xamarin.Forms;
using Telerik.XamarinForms.Primitives.CheckBox;

namespace Telerik.XamarinForms.Primitives
{
	public class RadCheckBox : View
	{
		public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(RadCheckBox), false,
			propertyChanged: (b, o, n) => ((RadCheckBox)b).IsCheckedChanged?.Invoke(b, new IsCheckedChangedEventArgs((bool?)n)));

		public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(RadCheckBox), Color.Default);

		public event EventHandler<IsCheckedChangedEventArgs> IsCheckedChanged;

		public bool? IsChecked
		{
			get => (bool?)GetValue(IsCheckedProperty);
			set => SetValue(IsCheckedProperty, value);
		}

		public Color CheckedColor
		{
			get => (Color)GetValue(CheckedColorProperty);
			set => SetValue(CheckedColorProperty, value);
		}
	}
}

namespace Telerik.XamarinForms.Primitives.CheckBox
{
	public class IsCheckedChangedEventArgs : EventArgs
	{
		public IsCheckedChangedEventArgs(bool? newValue) { NewValue = newValue; }

		public bool? NewValue { get; }
	}
}
