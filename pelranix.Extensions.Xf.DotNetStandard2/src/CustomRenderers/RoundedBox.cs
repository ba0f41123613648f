using Xamarin.Forms;

namespace Pelranix.Components.Extensions.CustomRenderers
{
    //url for rounding a boxview
    //http://forums.xamarin.com/discussion/29759/boxview-with-rounded-corner-in-xamarin-forms

    /// <summary>
    /// BoxView
    /// </summary>
    public class RoundedBox : BoxView
    {
        /// <summary>
        /// Backing store for the CornerRadius property.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(double), typeof(RoundedBox), (double)0, BindingMode.TwoWay, propertyChanged: CornerRadiusPropertyChanged);

        /// <summary>
        /// Empty handler; the renderer is expected to read CornerRadius itself.
        /// </summary>
        private static void CornerRadiusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {

        }

        /// <summary>
        /// Gets or sets the corner raidus.
        /// </summary>
        /// <value>The corner raidus.</value>
        public double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
    }
}
