/*
 * Splits a command line into the program's file name and the remaining argument text, honoring a
 * leading double-quoted file name.
 */
using System;


namespace Pelranix.Components.Extensions.Helpers
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Example: "\"C:\a b\x.exe\" -v" gives "C:\a b\x.exe" and "-v", and "cmd /c dir" gives
        /// "cmd" and "/c dir". An unclosed quote takes the rest as the file name. command must not
        /// be null.
        /// </summary>
        public static void SplitCommandParts(string command, out string filename, out string arguments)
        {
            command = command.TrimStart();

            int argumentPos;
            if (command.StartsWith("\""))
            {
                argumentPos = command.IndexOf('"', 1);
                if (argumentPos < 0) argumentPos = command.Length;

                filename = command.Substring(1, argumentPos - 1);
                arguments = argumentPos < command.Length ? command.Substring(argumentPos + 1).TrimStart() : string.Empty;
            }
            else
            {
                argumentPos = command.IndexOf(' ');
                if (argumentPos < 0) argumentPos = command.Length;

                filename = command.Substring(0, argumentPos);
                arguments = argumentPos < command.Length ? command.Substring(argumentPos + 1).TrimStart() : string.Empty;
            }
        }

    }
}
