/*
 * Delegate that takes one double percentage and returns a double.
 */
namespace Pelranix.Components.Extensions.Helpers
{
    public delegate double EasingFunction(double percentage);
}
