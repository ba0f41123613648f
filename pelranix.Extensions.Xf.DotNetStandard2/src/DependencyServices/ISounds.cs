/*
 * Platform feedback contract: a keyboard click sound, and a vibration taking a long duration.
 */
namespace Pelranix.Components.Extensions.DependencyServices
{
    public interface ISounds
    {
        void KeyboardClick();
        void Vibrate(long duration);
    }
}
