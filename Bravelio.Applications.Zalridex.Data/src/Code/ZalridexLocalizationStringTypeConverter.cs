/*
 * Converts strings to ZalridexLocalizationString through its Parse method; any other source type
 * goes to the base LocalizationStringTypeConverter.
 */
using Pelranix.Components.Extensions.Classes;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Bravelio.Applications.Zalridex.Data.Code {
	/// <summary>
	/// Converts to and from the text form used by ZalridexLocalizationString.Parse and ToString.
	/// </summary>
	public class ZalridexLocalizationStringTypeConverter : LocalizationStringTypeConverter {

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			string v = value as string;
			// Non-string values, null included, take the base path.
			if (v == null) {
				return base.ConvertFrom(context, culture, value);
			}

			try {
				return ZalridexLocalizationString.Parse(v);
			}
			catch (Exception ex) {
				// Wraps a parse failure, naming the input and its type and keeping the cause as
				// the inner exception.
				throw new Exception(string.Format("Cannot convert '{0}' ({1}) because {2}", value, value.GetType(), ex.Message), ex);
			}
		}
	}
}
