/*
 * Two binding converters for a boolean switch state. One turns it into the label "Ein" or "Aus";
 * the other turns true into the app's orange color and false into white. Non-bool values pass
 * through both converters unchanged, and every ConvertBack returns its input.
 */
using System;
using System.Globalization;
using Bravelio.Applications.Zalridex.Applications;
using Xamarin.Forms;

namespace Bravelio.Applications.Zalridex.Code.Converters
{
    public class SwitchedOnOffConverter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {



            if (value is bool)
            {
                bool result = ((bool)value);


                // The parameter "SwitchInverted" swaps the labels, so false shows "Ein". A null or
                // any other parameter means no inversion.
                if ((parameter?.ToString() ?? "") == "SwitchInverted")
                {
                    if (result == false)
                    {
                        return "Ein";
                    }
                    else
                    {
                        return "Aus";
                    }

                }
                else
                {
                    if (result == false)
                    {
                        return "Aus";
                    }
                    else
                    {
                        return "Ein";
                    }
                }



            }
            else
            {
                return value;
            }




        }



        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;


        }
    }

    public class SwitchedOnOffToColorConverter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {



            if (value is bool)
            {
                bool result = ((bool)value);

                // The color is read from App.Current on each conversion.
                return (result == true) ? App.Current.Color_ZalridexOrange : Color.White;
            }
            else
            {
                return value;
            }




        }



        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;


        }
    }
}
