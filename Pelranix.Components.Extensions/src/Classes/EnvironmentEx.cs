using Pelranix.Components.Extensions.Classes.Enumerations;

namespace Pelranix.Components.Extensions
{
    /// <summary>
    /// The platform the application runs on; set by the platform head at start (Unknown until then).
    /// </summary>
    public static class EnvironmentEx
    {
        public static Platform CurrentPlatform { get; set; }
    }
}
