using System;
using System.ComponentModel;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class EnumStatic
    {
        public static string GetEnumDescription(this Enum value)
        {
            // A value that is not a named member, such as a combined flags value, has no field
            // and gives its ToString text.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}
