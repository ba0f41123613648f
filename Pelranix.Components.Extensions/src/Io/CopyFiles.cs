using System;
using System.IO;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Io
{
	/// <summary>
	/// Diese Klasse implementiert das Kopieren von Dateien und ihren Unterverzeichnissen und Dateien.
	/// </summary>
	public class CopyFiles
	{
		/// <summary>
		/// Kopiert das source-Directory per Unterverzeichnissen und deren Dateien in das target-Verzeichnis.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="target"></param>
		/// <param name="includeSubDirectories"></param>
		/// <param name="deleteBefore"></param>
		public static void Copy(string source, string target, bool includeSubDirectories, bool deleteBefore, string doNotCopyPatterns = null, bool writeTraceForEveryFile = false)
		{
			var sourceDir = new DirectoryInfo(source);
			// A missing source is a silent no-op, with no exception.
			if (sourceDir.Exists)
			{
				var targetDir = new DirectoryInfo(target);
				// This uses the non-short-circuit "&", so targetDir.Exists is always evaluated.
				// The pause gives the file system time to finish the deletes before copying
				// starts.
				if (targetDir.Exists & deleteBefore) { DeleteDirContent(targetDir, true); System.Threading.Thread.Sleep(500); }
				string[] doNotCopyPatternsArray = null;
				if (!string.IsNullOrWhiteSpace(doNotCopyPatterns))
				{
					// Patterns may be separated by commas or semicolons, and empty entries such as
					// "a,,b" are dropped. Patterns are not trimmed, so "a, b" keeps the leading
					// space in " b".
					doNotCopyPatternsArray = doNotCopyPatterns.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
				}
				if (includeSubDirectories) { CopyFilesAndSubDirectories(sourceDir, target, doNotCopyPatternsArray, writeTraceForEveryFile); }
				else { CopyFilesOfDir(sourceDir, target, doNotCopyPatternsArray, writeTraceForEveryFile); }
			}
		}


		/// <summary>
		/// Kopiert die Dateien des gegebenen Verzeichnisses.
		/// </summary>
		/// <param name="sourceDir"></param>
		/// <param name="target"></param>
		private static void CopyFilesOfDir(DirectoryInfo sourceDir, string target, string[] doNotCopyPatterns, bool writeTraceForEveryFile)
		{
			var targetDir = new DirectoryInfo(target);
			// Create succeeds if the folder already exists, so copying into a populated target
			// just merges into it.
			targetDir.Create();

			foreach (var fi in sourceDir.GetFiles())
			{
				if (CheckDoNotCopy(fi, doNotCopyPatterns)) { continue; }
				var targetFileName = Path.Combine(targetDir.FullName, fi.Name);
				if (writeTraceForEveryFile)
				{
					TraceX.WriteLine2(TraceXLevel.Informational, TraceCategory.Extensions_Io_Copyfiles, "filecopy", string.Format("source:{0} target:{1}", fi.FullName, targetFileName));
				}
				
				// Existing target files are overwritten.
				File.Copy(fi.FullName, targetFileName, true);
			}
		}


		/// <summary>
		/// Matching ignores case and supports a full name, a leading "*" as a suffix match, or a
		/// trailing "*" as a prefix match. For example "*.log" skips "A.LOG". Patterns apply to
		/// files only, so directories are always recursed into.
		/// </summary>
		private static bool CheckDoNotCopy(FileInfo sourceFile, string[] doNotCopyPatterns)
		{
			if (doNotCopyPatterns == null) { return false; }
			foreach (var doNotCopyPattern in doNotCopyPatterns)
			{
				if (doNotCopyPattern.ToLower() == sourceFile.Name.ToLower()) { return true; }
				if (doNotCopyPattern.StartsWith("*") && sourceFile.Name.ToLower().EndsWith(doNotCopyPattern.ToLower().Substring(1))) { return true; }
				if (doNotCopyPattern.EndsWith("*") && sourceFile.Name.ToLower().StartsWith(doNotCopyPattern.ToLower().Substring(0, doNotCopyPattern.Length-1))) { return true; }
			}
			return false;
		}


		/// <summary>
		/// Kopiert die Dateien und Unterverzeichnisse des gegebenen Verzeichnisses.
		/// (Rekursiv)
		/// </summary>
		/// <param name="sourceDir"></param>
		/// <param name="targetDir"></param>
		private static void CopyFilesAndSubDirectories(DirectoryInfo sourceDir, string targetDir, string[] doNotCopyPatterns, bool writeTraceForEveryFile)
		{
			CopyFilesOfDir(sourceDir, targetDir, doNotCopyPatterns, writeTraceForEveryFile);

			foreach (var di in sourceDir.GetDirectories())
			{
				CopyFilesAndSubDirectories(di, Path.Combine(targetDir, di.Name),  doNotCopyPatterns, writeTraceForEveryFile);
			}
		}


		/// <summary>
		/// Löscht den Inhalt vom gegebenen TargetDir! 
		/// </summary>
		/// <param name="targetDir"></param>
		/// <param name="deleteSubDirs"></param>
		public static void DeleteDirContent(DirectoryInfo targetDir, bool deleteSubDirs)
		{
			if (targetDir.Exists)
			{
				foreach (var fi in targetDir.GetFiles())
				{
					fi.Delete();
				}
				if (deleteSubDirs)
				{
					foreach (var di in targetDir.GetDirectories())
					{
						// Deletes recursively, including everything beneath each subfolder.
						di.Delete(true);
					}
				}
			}
		}
	}
}
