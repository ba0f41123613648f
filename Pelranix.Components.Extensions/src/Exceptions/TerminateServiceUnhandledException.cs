/*
 * Exception that takes only a message; its CodeLine therefore comes from the GlobalCodeLine
 * fallback in the base constructor.
 */
namespace Pelranix.Components.Extensions.Exceptions
{
    public class TerminateServiceUnhandledException : PelranixException
    {
        public TerminateServiceUnhandledException(string message) : base(message)
        {
            InitializeThings();
        }

        private void InitializeThings()
        {
        }
    }
}
