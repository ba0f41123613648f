/*
 * Copies directory trees with per-file retries, deletes directory trees bottom-up while collecting
 * errors, and resolves a file name to its on-disk casing. The string overload of CopyFolderTo
 * adjusts paths on Mono and hands off to the DirectoryInfo overload. That overload copies one
 * level of files, then recurses into subfolders, passing the same flags and result lists down so
 * results from the whole tree land in the caller's lists. The pause between retries comes from the
 * static RetryBreak, which every caller shares. Failures are traced through TraceX and then either
 * rethrown or swallowed, depending on a flag.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Helpers
{
    public static class IoHelper
    {
        /// <summary>
        /// Wartezeit zwischen einem Wiederholungsversuch
        /// </summary>
        public static TimeSpan RetryBreak
        {
            get
            {
                return s_RetryBreak;
            }
            set
            {
                s_RetryBreak = value;
            }
        }

        /// <summary>
        /// Static and shared by all copies in the process, with a default of 500 ms. Thread.Sleep
        /// rejects negative spans other than -1 ms.
        /// </summary>
        private static TimeSpan s_RetryBreak = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Scans the file's directory for an entry whose absolute path matches ignoring case, and
        /// returns that entry so its Name carries the casing on disk. For example, a request for
        /// "C:\Data\REPORT.txt" with "report.txt" on disk yields a FileInfo named "report.txt". If
        /// nothing matches, a FileInfo for the input exactly as given is returned. The directory
        /// must exist, because GetFiles throws otherwise.
        /// </summary>
        public static FileInfo GetFileInfoCaseSensitive(string fullName)
        {
            string path = Path.GetDirectoryName(fullName);

            string filename = Path.GetFileName(fullName);
            DirectoryInfo di = new DirectoryInfo(path);

            // The input goes through GetFullPath because FileInfo.FullName is always absolute, so
            // a relative input could never match without it.
            string fullPathLower = Path.GetFullPath(fullName).ToLower();
            FileInfo[] fiarr = di.GetFiles();
            foreach (FileInfo f in fiarr)
            {

                if (f.FullName.ToLower() == fullPathLower)
                {
                    return f;
                }

            }
            
            return new FileInfo(fullName);

        }

        /// <summary>
        /// Not an existence test: File.GetAttributes throws when the path does not exist, so the
        /// caller must know the path is there.
        /// </summary>
        public static bool IsFolder(string path)
        {

            if (MonoHelper.IsRunningOnMono)
            {
                path = MonoHelper.CorrectFilesystemPathWitCorrectOsSpecificDirectorySeperatorChar(path);
            }

            return (File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory;
        }


        #region Copy

        /// <summary>
        /// Same behavior as the DirectoryInfo overload; on Mono both paths pass through MonoHelper
        /// first.
        /// </summary>
        public static void CopyFolderTo(string sourceFolder, string targetFolder, bool includeSubFolders, bool overwrite, bool ignoreErrors, bool clearReadonlyOnTargetBefore = false, int retryMax = 0, List<Tuple<FileInfo, string>> failedFileList = null, List<Tuple<FileInfo, string>> successfullCopied = null)
        {

            if (MonoHelper.IsRunningOnMono)
            {
                sourceFolder = MonoHelper.CorrectFilesystemPathWitCorrectOsSpecificDirectorySeperatorChar(sourceFolder);
                targetFolder = MonoHelper.CorrectFilesystemPathWitCorrectOsSpecificDirectorySeperatorChar(targetFolder);
            }

            DirectoryInfo diSource = new DirectoryInfo(sourceFolder);
            DirectoryInfo diTarget = new DirectoryInfo(targetFolder);

            CopyFolderTo(diSource, diTarget, includeSubFolders, overwrite, ignoreErrors, clearReadonlyOnTargetBefore, retryMax, failedFileList, successfullCopied);

        }

        /// <summary>
        /// Each file is tried up to retryMax + 1 times. For example, with retryMax 2, failures set
        /// retry to 1 and 2 and each sleeps RetryBreak; the third failure makes retry 3, which is
        /// greater than 2, so the file is recorded as failed. With overwrite false, an existing
        /// target makes CopyTo throw, which also goes through the retry path. failedFileList and
        /// successfullCopied receive (source, target path) pairs and are shared across all
        /// recursion levels.
        /// </summary>
        public static void CopyFolderTo(this DirectoryInfo sourceFolder, DirectoryInfo targetFolder, bool includeSubFolders, bool overwrite, bool ignoreErrors, bool clearReadonlyOnTargetBefore = false, int retryMax = 0, List<Tuple<FileInfo, string>> failedFileList = null, List<Tuple<FileInfo, string>> successfullCopied = null)
        {
            #region Files auf diesem Level

            try
            {
                // DirectoryInfo.Create also creates missing parent folders, so a deep target path
                // needs no preparation.
                if (!targetFolder.Exists)
                {
                    targetFolder.Create();
                }

                // Only files directly in this folder are handled here; subfolders are handled
                // after this loop.
                foreach (var file in sourceFolder.GetFiles())
                {
                    string tFile = System.IO.Path.Combine(targetFolder.FullName, file.Name);
                    int retry = 0;
                    bool doRetry = false;
                    do 
                    {
                        try
                        {


                            // The read-only flag only matters when overwriting, because with
                            // overwrite false CopyTo fails on any existing target. With overwrite
                            // true, a read-only target makes CopyTo throw.
                            if ((overwrite) & clearReadonlyOnTargetBefore)
                            {
                                try
                                {
                                    var t = new FileInfo(tFile);
                                    if (t.Exists)
                                    {
                                        t.Refresh();

                                        if ((t.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                        {
                                            // Subtracting the flag's numeric value removes only
                                            // ReadOnly, because the check above has made sure that
                                            // the bit is set.
                                            t.Attributes = (FileAttributes)(Convert.ToInt32(t.Attributes) - Convert.ToInt32(FileAttributes.ReadOnly));
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Failing to clear the flag is only a warning; the copy is
                                    // still attempted and may then fail into the retry logic.
                                    TraceX.WriteLine2(
                                           TraceXLevel.Warning, TraceCategory.Extensions_IoHelper,

                                               "Warning bei CopyFolderTo7, set attribs",

                                           "target: " + tFile,
                                           ex
                                           );

                                }

                            }

                            // Um Daten nach einem Retry nachzuholen, wird hier erneuter Aktualisert, da
                            // zb checkaing/GetFiles evlt. bereits alte Daten enthält
                            if (doRetry)
                            {
                                file.Refresh();
                            }

                            // Reset before the copy so that a successful attempt ends the do-while
                            // loop; only the catch below sets it again.
                            doRetry = false;

                            file.CopyTo(tFile, overwrite);

                            if (successfullCopied != null)
                            {
                                // A file is recorded as copied only after CopyTo returned without
                                // throwing.
                                successfullCopied.Add(new Tuple<FileInfo, string>(file, tFile));
                            }
                        }
                        catch (Exception ex)
                        {
                            retry++;

                            if (retry <= retryMax)
                            {
                                doRetry = true;

                                TraceX.WriteLine2(
                                       TraceXLevel.Warning, TraceCategory.Extensions_IoHelper,

                                           "Warning bei CopyFolderTo6, Retry",

                                       $"try: {retry}, source: {sourceFolder}, target: {targetFolder}",
                                       ex
                                       );

                                // Blocks the calling thread for RetryBreak before the next attempt
                                // at the same file.
                                Thread.Sleep(RetryBreak);
                            }
                            else
                            {

                                if (failedFileList != null)
                                {
                                    failedFileList.Add(new Tuple<FileInfo, string>(file, tFile));
                                }


                                TraceX.WriteLine2(
                                       TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,

                                           "Exception bei CopyFolderTo5",

                                       $"try: {retry}, source: {sourceFolder}, target: {targetFolder}",
                                       ex
                                       );


                                // When errors are ignored, break gives up on this file and the
                                // loop moves on to the next one. A rethrow instead leaves the file
                                // loop and reaches the catch below, which traces the same
                                // exception a second time. Parent recursion levels trace it again
                                // at the CopyFolderTo4 and CopyFolderTo2 points.
                                if (!ignoreErrors)
                                {
                                    throw;
                                }
                                break;
                            }
                        }
                    } while (doRetry && retry <= retryMax);



                }
            }
            catch (Exception ex)
            {

                // Also catches failures of targetFolder.Create and sourceFolder.GetFiles, for
                // example a missing source folder. When errors are ignored, the subfolder pass
                // below still runs.
                TraceX.WriteLine2(
                       TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,

                           "Exception bei CopyFolderTo1",

                       "source: " + sourceFolder + ", target: " + targetFolder,
                       ex
                       );


                if (!ignoreErrors)
                {
                    throw;
                }
            }
            #endregion Files auf diesem Level


            try
            {
                if (includeSubFolders)
                {
                    foreach (var folder in sourceFolder.GetDirectories())
                    {
                        try
                        {
                            // Each target subfolder takes the source subfolder's name under the
                            // current target folder.
                            var targetSubFolder = new DirectoryInfo(System.IO.Path.Combine(targetFolder.FullName, folder.Name));
                            CopyFolderTo(folder, targetSubFolder, includeSubFolders, overwrite, ignoreErrors, clearReadonlyOnTargetBefore, retryMax, failedFileList, successfullCopied);
                        }
                        catch (Exception ex)
                        {

                            // A child's failure that reaches here is traced at this level. When
                            // errors are ignored, the loop continues with the next sibling folder.
                            TraceX.WriteLine2(
                                   TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,

                                       "Exception bei CopyFolderTo4",

                                   "source: " + sourceFolder + ", target: " + targetFolder,
                                   ex
                                   );

                            if (!ignoreErrors)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Catches failures of sourceFolder.GetDirectories, as well as rethrows from the
                // loop above.
                TraceX.WriteLine2(
                       TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,

                           "Exception bei CopyFolderTo2",

                       "source: " + sourceFolder + ", target: " + targetFolder,
                       ex
                       );


                if (!ignoreErrors)
                {
                    throw;
                }
            }
        }


        #endregion Copy

        /// <summary>
        /// Walks every running process and collects the names of those with a loaded module whose
        /// file path equals lockedFilePath, ignoring case. Only module images are compared, not
        /// other open files. Each process contributes its name at most once, but two processes with
        /// the same name give duplicate entries. Processes whose modules cannot be read are traced
        /// and skipped. If the enumeration itself fails, the names gathered so far are returned.
        /// </summary>
        private static string[] GetFileProcesses(string lockedFilePath)
        {
            List<string> processNames = new List<string>();

            int count = 0;

            string current = string.Empty;

            try
            {


                foreach (Process process in System.Diagnostics.Process.GetProcesses())
                {
                    // count and current only serve to identify, in the trace messages, the process
                    // being inspected.
                    count++;

                    current = process.ProcessName;
                    if (!process.HasExited)
                    {
                        try
                        {
                            foreach (var module in process.Modules)
                            {
                                // Every module is compared; the loop breaks at the first match.
                                if (((ProcessModule)module).FileName.ToLower() != lockedFilePath.ToLower())
                                {
                                    continue;
                                }

                                processNames.Add(process.ProcessName);
                                break;
                            }
                        }
                        catch (Exception exfe)
                        {

                            TraceX.WriteLine2(
                                 TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,

                                     "Exception bei GetFileProcesses2",

                                 $"{count}:{current}",
                                 exfe
                                 );

                        }
                    }
                    // Releases the process handle after inspection, whether or not the process had
                    // exited.
                    process.Dispose();
                }

            }
            catch (Exception ex)
            {

                TraceX.WriteLine2(
                      TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,

                          "Exception bei GetFileProcesses1",

                      $"{count}:{current}",
                      ex
                      );
            }

            return processNames.ToArray();
        }


        #region DeleteDirectory

        /// <summary>
        /// Holds every exception met during a delete, including those merged in from recursive
        /// calls. The list is created in the constructor and never replaced, so it is never null.
        /// </summary>
        public class DeleteResult
        {
            public List<Exception> Exceptions { get; private set; }


            public DeleteResult()
            {
                Exceptions = new List<Exception>();
            }

        }

        /// <summary>
        /// Löscht ein Verzeichnis inkl. aller Unterverzeichnisse und Dateien
        /// </summary>
        /// <param name="targetDir"></param>
        /// <returns></returns>
        public static DeleteResult DeleteDirectory(string targetDir, bool ignoreExceptions, bool traceExceptions = true, bool deleteTargetDir = true)
        {
            // Works in order: files at this level are set to Normal and deleted, subdirectories
            // are deleted recursively, and finally the directory itself is removed
            // non-recursively. With ignoreExceptions, each failure is added to the result and the
            // work continues. Without it, the first failure is recorded, traced, and rethrown
            // through the enclosing catch, so the caller gets the exception instead of the result.
            // With deleteTargetDir false, the folder is emptied but kept; recursive calls always
            // pass true.
            DeleteResult ret = new DeleteResult();

            try
            {

                //Datein
                foreach (string s in Directory.GetFiles(targetDir))
                {

                    try
                    {

                        // Normal clears ReadOnly, which would otherwise make File.Delete fail.
                        File.SetAttributes(s, FileAttributes.Normal);
                    }
                    catch (Exception exFi)
                    {
                        if (traceExceptions)
                        {
                            TraceX.WriteLine2(
                                     TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,
                                         "DeleteDirectory: Exception beim SetAttribute eines Files",
                                         s,
                                         exFi
                                         );
                        }

                        ret.Exceptions.Add(exFi);

                        // The rethrow lands in the catch below this loop, which records and traces
                        // the same exception again before rethrowing.
                        if (!ignoreExceptions)
                        {
                            throw;
                        }

                    }

                    // Runs even when resetting the attributes failed and exceptions are ignored;
                    // the delete may still succeed.
                    try
                    {

                        File.Delete(s);
                    }
                    catch (Exception exFi)
                    {
                        if (traceExceptions)
                        {
                            TraceX.WriteLine2(
                                     TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,
                                         "DeleteDirectory: Exception beim Löschen eines Files",
                                         s,
                                         exFi
                                         );
                        }

                        ret.Exceptions.Add(exFi);

                        if (!ignoreExceptions)
                        {
                            throw;
                        }
                    }
                }


            }
            catch (Exception exFi)
            {
                if (traceExceptions)
                {
                    TraceX.WriteLine2(
                             TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,
                                 "DeleteDirectory: Exception beim Löschen der Files",
                                 targetDir,
                                 exFi
                                 );
                }

                // Also receives failures of Directory.GetFiles itself, such as a missing
                // targetDir.
                ret.Exceptions.Add(exFi);

                if (!ignoreExceptions)
                {
                    throw;
                }

            }

            try
            {
                //dann RekursivSubdirs
                foreach (string s in Directory.GetDirectories(targetDir))
                {
                    // A link (junction, symbolic link) to another folder is removed itself; the
                    // folder it points to is left alone.
                    if (new DirectoryInfo(s).LinkTarget != null)
                    {
                        Directory.Delete(s);
                        continue;
                    }
                    // Each child level returns its own DeleteResult, whose exceptions are merged
                    // into this one.
                    var ret2 = DeleteDirectory(s, ignoreExceptions, traceExceptions, true);
                    ret.Exceptions.AddRange(ret2.Exceptions);
                }
            }
            catch (Exception exFi)
            {
                if (traceExceptions)
                {
                    TraceX.WriteLine2(
                             TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,
                                 "DeleteDirectory: Exception beim rekursives Löschen der SubDirs",
                                 targetDir,
                                 exFi
                                 );
                }

                ret.Exceptions.Add(exFi);

                if (!ignoreExceptions)
                {
                    throw;
                }
            }

            if (deleteTargetDir)
            {
                try
                {
                    // Non-recursive, so it throws if anything is left inside. For example, one
                    // file that could not be deleted under ignoreExceptions also produces a
                    // failure here at its own folder and at every ancestor folder.
                    Directory.Delete(targetDir, false);
                }
                catch (Exception exFi)
                {
                    if (traceExceptions)
                    {
                        TraceX.WriteLine2(
                                  TraceXLevel.Exception, TraceCategory.Extensions_IoHelper,
                                      "DeleteDirectory: Exception beim rekursives Löschen des Dirs",
                                      targetDir,
                                      exFi
                                      );
                    }

                    ret.Exceptions.Add(exFi);

                    if (!ignoreExceptions)
                    {
                        throw;
                    }
                }
            }


            return ret;
        }

        #endregion DeleteDirectory

    }
}
