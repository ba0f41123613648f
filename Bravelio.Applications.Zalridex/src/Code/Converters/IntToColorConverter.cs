/*
 * Binding converter that picks alternating row backgrounds by index parity. An int, or a
 * ZalridexDevice's IndexInList, selects between two hex colors. An IndexHelper uses Bd.IndexInList
 * with the parity reversed and a different color for even rows. Any other value gives Color.Red,
 * and ConvertBack returns the value unchanged.
 */
using Bravelio.Applications.Zalridex.Data.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bravelio.Applications.Zalridex.Code.Converters
{
    public class IntToColorConverter : IValueConverter
    {

        public ZalridexDevice BD { get; set; }

        public ZalridexDevice Index { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                // Example: 3 is odd and gives "465554", while 0 gives "4f5857".
                int index = ((int)value);

                if ((index % 2) == 0)
                {
                    return Color.FromHex("4f5857");
                }
                else
                {
                    return Color.FromHex("465554");
                }

            }


            if (value is ZalridexDevice)
            {
                var bd = value as ZalridexDevice;


                if ((bd.IndexInList % 2) == 0)
                {
                    return Color.FromHex("4f5857");
                }
                else
                {
                    return Color.FromHex("465554");
                }

            }


            if (value is IndexHelper)
            {
                var bd = value as IndexHelper;


                // Here odd indices get the color that even indices get in the branches above.
                if ((bd.Bd.IndexInList % 2) != 0)
                {
                    return Color.FromHex("4f5857");
                }
                else
                {
                    return Color.FromHex("484F51");
                }

            }

            return Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;


        }
    }

}
