namespace Pelranix.Components.Extensions.Xf.DependencyServices
{
    /// <summary>
    /// Reports the app version string and numeric build number.
    /// </summary>
    public interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
    }
}
