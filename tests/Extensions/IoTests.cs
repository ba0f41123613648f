/*
 * Tests the file copy and delete helpers and the drive watcher on a temp tree that xUnit's new
 * class instance per test builds fresh. The src folder holds four top-level files and a sub folder
 * with two more, mixing letter case and extensions so that skip patterns can be checked. Dispose
 * removes the whole root with rm -rf. Files lists a folder's files as relative paths in ordinal
 * order, so results compare as arrays.
 */
using System.Diagnostics;
using Pelranix.Components.Extensions.Classes;
using Pelranix.Components.Extensions.Helpers;
using Pelranix.Components.Extensions.Io;
using Xunit;

namespace Zalridex.Tests.Extensions
{
	public class IoTests : IDisposable
	{
		/// <summary>
		/// A random name per instance keeps tests running in parallel from sharing folders.
		/// </summary>
		private readonly string m_Root = Path.Combine(Path.GetTempPath(), "zx-io-" + Guid.NewGuid().ToString("N"));

		public IoTests()
		{
			// Each file's content is its relative name, so a copy can be checked by its content.
			foreach (string file in new[] { "a.txt", "C.txt", "skip.log", "notes1.txt", "sub/b.txt", "sub/x.LOG" })
			{
				string path = Path.Combine(m_Root, "src", file);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, file);
			}
		}

		public void Dispose()
		{
			// rm also removes the file that .NET can't name (see DeleteDirectory test)
			Process.Start("rm", new[] { "-rf", m_Root }).WaitForExit();
		}

		private string Src => Path.Combine(m_Root, "src");

		/// <summary>
		/// Ordinal order puts upper case before lower case, so "C.txt" comes before "a.txt".
		/// </summary>
		private string[] Files(string dir) =>
			Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(dir, f)).Order(StringComparer.Ordinal).ToArray();

		[Fact]
		public void CopyFiles_CopiesTree_SkipsPatterns_DeletesBefore()
		{
			string target = Path.Combine(m_Root, "t");
			Directory.CreateDirectory(target);
			File.WriteAllText(Path.Combine(target, "stale.txt"), "old");

			// Patterns are split at ';' and ',' and matched without regard to case. "*.log" skips
			// skip.log and sub/x.LOG, "NOTES*" skips notes1.txt, and "c.txt" skips C.txt. With
			// both flags true, sub folders are copied and stale.txt is gone.
			CopyFiles.Copy(Src, target, true, true, "*.log;NOTES*,c.txt");

			Assert.Equal(new[] { "a.txt", "sub/b.txt" }, Files(target));
			Assert.Equal("sub/b.txt", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));
		}

		[Fact]
		public void CopyFiles_WithoutSubDirectories_CopiesTopLevelOnly()
		{
			string target = Path.Combine(m_Root, "t");

			// With both flags false only top-level files arrive, "*.log" still skips skip.log, and
			// the target folder is created even though it didn't exist.
			CopyFiles.Copy(Src, target, false, false, "*.log");

			Assert.Equal(new[] { "C.txt", "a.txt", "notes1.txt" }, Files(target));
			Assert.Empty(Directory.GetDirectories(target));
		}

		[Fact]
		public void CopyFolderTo_ListsCopiedFiles_AndCollectsFailuresWhenNotOverwriting()
		{
			string target = Path.Combine(m_Root, "t");
			var copied = new List<Tuple<FileInfo, string>>();
			var failed = new List<Tuple<FileInfo, string>>();

			// The first call copies all six files into a new target and lists each copy.
			IoHelper.CopyFolderTo(Src, target, true, false, true, successfullCopied: copied);
			Assert.Equal(6, copied.Count);
			Assert.Equal(Files(Src), Files(target));

			// The second call covers only the four top-level files, which already exist, so each
			// is collected as a failure.
			IoHelper.CopyFolderTo(Src, target, false, false, true, failedFileList: failed);
			Assert.Equal(4, failed.Count);
			// With the last flag false the same call throws IOException instead of collecting
			// failures.
			Assert.Throws<IOException>(() => IoHelper.CopyFolderTo(Src, target, false, false, false));
		}

		[Fact]
		public void DeleteDirectory_DeletesTree_AndReportsExceptionsOfSubfolders()
		{
			// a file name that is no UTF-8 can't be reached through .NET's path strings, so "sub" stays
			Process.Start(new ProcessStartInfo("sh", new[] { "-c", "touch \"$(printf 'bad\\377')\"" }) { WorkingDirectory = Path.Combine(Src, "sub") }).WaitForExit();
			// a link to a folder elsewhere goes, what it points to stays
			string elsewhere = Directory.CreateDirectory(Path.Combine(m_Root, "elsewhere")).FullName;
			File.WriteAllText(Path.Combine(elsewhere, "keep.txt"), "keep");
			Directory.CreateSymbolicLink(Path.Combine(Src, "link"), elsewhere);

			IoHelper.DeleteResult result = IoHelper.DeleteDirectory(Src, true);

			// Only the undeletable file remains; its invalid byte reads back as the replacement
			// character U+FFFD.
			Assert.Equal(new[] { "bad\uFFFD" }, Files(Src).Select(Path.GetFileName));
			// The failure on the file comes with two IOExceptions, because sub and src both still
			// hold it and can't be removed.
			Assert.Equal(new[] { typeof(FileNotFoundException), typeof(IOException), typeof(IOException) }, result.Exceptions.Select(e => e.GetType()));
			Assert.True(File.Exists(Path.Combine(elsewhere, "keep.txt")));
			Assert.False(Directory.Exists(Path.Combine(Src, "link")));
		}

		[Fact]
		public void LocalDrivesWatcher_PollsAndReportsMountedDrives()
		{
			using var cts = new CancellationTokenSource();
			var found = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

			// Polls every 50 ms until the token is cancelled.
			var watcher = new LocalDrivesWatcher(TimeSpan.FromMilliseconds(50), cts.Token);
			// TrySetResult keeps only the first reported drive; later reports are ignored.
			watcher.NewDriveDetected += (s, e) => found.TrySetResult(e.RootDirectory);

			// the first poll reports every removable or RAM drive (tmpfs here) as new
			Assert.True(found.Task.Wait(TimeSpan.FromSeconds(5)));
			Assert.Contains(found.Task.Result, DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Ram).Select(d => d.RootDirectory.FullName));
			// Cancelling stops the polling before the using statement disposes the token source.
			cts.Cancel();
		}
	}
}
