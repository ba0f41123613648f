/*
 * Deletion helpers for directories. DeleteSecure hands the whole directory to
 * IoHelper.DeleteDirectory. ClearFilesSecure deletes only the files directly inside the directory,
 * one at a time through FileInfo.DeleteSecure, and traces errors and swallows or rethrows them as
 * its flags say. The clear methods leave subdirectories and their contents untouched.
 */
using System;
using System.IO;
using Pelranix.Components.Extensions.Helpers;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class DirectoryInfoExtension
    {

        public static void DeleteSecure(this DirectoryInfo dirInfo, bool ignoreExceptions = true, bool traceExceptions = true, bool deleteTargetDir = true)
        {
            IoHelper.DeleteDirectory(dirInfo.FullName, ignoreExceptions, traceExceptions, deleteTargetDir);
        }

        /// <summary>
        /// The secure branch uses the defaults of ClearFilesSecure: refresh first, trace errors and
        /// swallow them.
        /// </summary>
        public static void ClearFiles(this DirectoryInfo dirInfo, bool secure)
        {
            if (secure)
            {
                ClearFilesSecure(dirInfo);
            }
            else
            {
                // The plain branch stops at the first failing Delete, which throws and leaves the
                // remaining files in place.
                foreach (FileInfo file in dirInfo.GetFiles())
                {
                    file.Delete();
                }
            }
        }

        public static void ClearFilesSecure(this DirectoryInfo dirInfo, bool refreshBefore = true, bool traceExceptions = true, bool catchExceptions = true)
        {
            FileInfo[] fileInfos = null;
            try
            {
                if (refreshBefore)
                {
                    dirInfo.Refresh();
                }
                // GetFiles lists only the top level; if it fails while catchExceptions is set,
                // fileInfos stays null and no file is deleted.
                fileInfos = dirInfo.GetFiles();
            }
            catch (Exception ex)
            {
                if (traceExceptions) TraceX.WriteLine2(TraceXLevel.Exception, TraceCategory.Extensions_DirectoryInfo, "ClearFilesSecure: Exception bei file.Delete", dirInfo.FullName, ex);
                if (!catchExceptions)
                    throw;
            }

            if (fileInfos != null)
            {
                // Each file gets the same flags, so with catchExceptions true a failing file is
                // traced and the loop moves on; with false, its exception ends the loop, is traced
                // a second time here and is rethrown.
                try
                {
                    foreach (FileInfo file in fileInfos)
                    {
                        file.DeleteSecure(refreshBefore, traceExceptions, catchExceptions);
                    }
                }
                catch (Exception ex)
                {
                    if (traceExceptions) TraceX.WriteLine2(TraceXLevel.Exception, TraceCategory.Extensions_DirectoryInfo, "ClearFilesSecure: Exception bei foreach über alle file.DeleteSecure", dirInfo.FullName, ex);
                    if (!catchExceptions)
                        throw;
                }
            }
        }
    }
}
