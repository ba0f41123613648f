/*
 * Deletes a file in two guarded steps: first it sets the attributes to Normal so that a read-only
 * file can be removed, then it deletes the file. A failure in either step is traced when
 * traceExceptions is set, then swallowed or rethrown according to catchExceptions.
 */
using System;
using System.IO;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class FileInfoExtension
    {
        public static void DeleteSecure(this FileInfo file, bool refreshBefore = true, bool traceExceptions = true, bool catchExceptions = true)
        {
            try
            {
                if (refreshBefore)
                {
                    file.Refresh();
                }
                File.SetAttributes(file.FullName, FileAttributes.Normal);

            }
            catch (Exception ex)
            {
                if (traceExceptions) TraceX.WriteLine2(TraceXLevel.Exception, TraceCategory.Extensions_FileInfo, "DeleteSecure: Exception bei File.SetAttributes", file.FullName, ex);
                if (!catchExceptions)
                    throw;
            }

            // The delete is still tried when the attribute step failed and its error was
            // swallowed.
            try
            {
                // A second Refresh makes the FileInfo reflect the state after the attribute
                // change, before Delete runs.
                if (refreshBefore)
                {
                    file.Refresh();
                }
                
                file.Delete();
            }
            catch (Exception ex)
            {
                if (traceExceptions) TraceX.WriteLine2(TraceXLevel.Exception, TraceCategory.Extensions_FileInfo, "DeleteSecure: Exception bei file.Delete oder Refresh", file.FullName, ex);
                if (!catchExceptions)
                    throw;
            }
        }
    }
}
