/*
 * Exception helpers: one calls the runtime's non-public InternalPreserveStackTrace through
 * reflection and ignores any failure, the other joins the messages of an exception and its inner
 * exceptions.
 */
using System;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class Exceptions
    {
        public static void PreserveStackTrace(this Exception exception)
        {

            try
            {
                // If the running runtime has no such method, GetMethod returns null and the
                // exception from Invoke is swallowed, so the call does nothing.
                typeof(Exception).GetMethod("InternalPreserveStackTrace",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(exception, null);
            }
            catch
            { }
        }

        public static string GetMessageAndInnerMessages(this Exception exception, int nestedCount = 5)
        {
            string retval = exception.Message ?? "";

            // nestedCount limits the recursion: with the default of 5, the outer message plus up
            // to five inner messages are joined by " | ", as in "A | B | C".
            if (exception.InnerException != null && nestedCount > 0)
            {
                retval += " | " + GetMessageAndInnerMessages(exception.InnerException, nestedCount - 1);
            }

            return retval;
        }
    }
}
