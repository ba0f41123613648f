namespace Pelranix.Components.Extensions.Classes.Licensing
{
    /// <summary>
    /// Thrown when the license of this machine is not valid.
    /// </summary>
    public class InvalidLicenseException : System.Exception
    {
        public InvalidLicenseException(string message) : base(message)
        {
        }
    }
}
