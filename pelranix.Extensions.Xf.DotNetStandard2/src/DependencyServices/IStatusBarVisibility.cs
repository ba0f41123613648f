namespace Pelranix.Components.Extensions.DependencyServices
{
    /// <summary>
    /// Platform service to hide or show the system status bar.
    /// </summary>
    public interface IStatusBarVisibility
    {

        /// <summary>
        /// Hides the StatusBar
        /// </summary>
        void HideStatusBar();



        /// <summary>
        /// Shows the status bar.
        /// </summary>
        void ShowStatusBar();

    }
}
