/*
 * Lets component-model consumers convert LocalizationString to and from its single-string form,
 * using Parse for reading and ToString for writing.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Pelranix.Components.Extensions.Classes
{
    public class LocalizationStringTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string)) return true;
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// A Parse failure is rethrown as a plain Exception whose message names the input, its type
        /// and the cause, with the original as the inner exception; input that is not a string goes
        /// to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string v = value as string;
            if (v != null)
            {
                try
                {
                    return LocalizationString.Parse(v);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Cannot convert '{0}' ({1}) because {2}", value, value.GetType(), ex.Message), ex);
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");
            LocalizationString ls = value as LocalizationString;
            // Only LocalizationString values are written with ToString here; other values and
            // other target types are left to the base converter.
            if (ls != null && CanConvertTo(context, destinationType)) return ls.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
