/*
 * Converts a nullable bool to bool, treating null as false.
 */
namespace Pelranix.Components.Extensions.Extensions
{
    public static class BoolExtensions
    {
        public static bool ToBool(this bool? b)
        {
            if (b.HasValue && b.Value)
                return true;
            else
                return false;
        }
    }
}
