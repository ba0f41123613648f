/*
 * Drives the static tracing facade end to end against real files and a local SMTP listener. Each
 * test instance gets a unique temp root, points Directories at it in the constructor, and in
 * Dispose detaches trace file listeners and clears the sub directory, so tests read trace files
 * only after the listeners are removed. Settings a test changes on TraceX are put back in finally
 * blocks, since the next test sees the same static state.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Pelranix.Components.Extensions.Settings;
using Pelranix.Components.Extensions.Tracing;
using Xunit;

namespace Zalridex.Tests.Extensions
{
	/// <summary>TraceX and Directories are static: every test that changes them runs in this collection.</summary>
	[CollectionDefinition("TraceX")]
	public class TraceXCollection { }

	[Collection("TraceX")]
	public class TracingTests : IDisposable
	{
		private readonly string m_Root = Path.Combine(Path.GetTempPath(), "zx-tracing-" + Guid.NewGuid().ToString("N"));

		public TracingTests()
		{
			// an absolute sub directory puts every folder of Directories below m_Root
			Directories.SubDirectory = m_Root;
		}

		public void Dispose()
		{
			TraceX.RemoveTraceFileListeners();
			Directories.SubDirectory = string.Empty;
		}

		private string[] TraceLines(string file)
		{
			// Detaching the listeners first stops writing to the file before it is read; when one
			// test calls this twice, the second call finds no listener and just reads again.
			TraceX.RemoveTraceFileListeners();
			return File.ReadAllLines(file);
		}

		[Fact]
		public void TraceFile_FiltersByLevel_NoneSilencesAll()
		{
			string file = Path.Combine(Directories.Trace.FullName, "levels.csv");
			TraceX.AddTraceFile(file);
			try
			{
				// Traced: at Warning the info line is dropped, at Exception a handled exception
				// still passes, None drops even an exception, and Informational lets info through
				// again.
				TraceX.TraceLevel = TraceXLevel.Warning;
				TraceX.WriteInfo("marker-info-1");
				TraceX.WriteWarning("marker-warning-1", "Grill", "arg-1", sendAppCenter: false);
				TraceX.TraceLevel = TraceXLevel.Exception;
				TraceX.WriteHandledException("marker-handled-1", sendAppCenter: false);
				TraceX.TraceLevel = TraceXLevel.None;
				TraceX.WriteException("marker-exception-1", sendAppCenter: false);
				TraceX.TraceLevel = TraceXLevel.Informational;
				TraceX.WriteInfo("marker-info-2");
			}
			finally { TraceX.TraceLevel = TraceXLevel.Informational; }

			string text = string.Join("\n", TraceLines(file));
			Assert.DoesNotContain("marker-info-1", text);
			Assert.DoesNotContain("marker-exception-1", text);
			Assert.Contains("marker-handled-1", text);
			Assert.Contains("marker-info-2", text);
			string warning = TraceLines(file).Single(l => l.Contains("marker-warning-1"));
			// The first column is skipped; the next four are level, category, message and
			// argument.
			Assert.Equal(new[] { "Warning", "Grill", "marker-warning-1", "arg-1" }, warning.Split(';').Skip(1).Take(4).Select(c => c.Trim()));
		}

		[Fact]
		public void PerIdTrace_WritesOwnFileInGroupFolder_WithSystemData()
		{
			TraceX.Directory_TraceById_BaseFolder = m_Root;
			// Group 3's folder name gets this label appended, as the expected path below shows.
			TraceX.SetFolderNameForDifferentIdGroups(3, "Grills");
			try
			{
				TraceX.WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, "per id line", id: "G7", idGroup: 3, onlyToIdTrace: true);
			}
			finally { TraceX.Directory_TraceById_BaseFolder = null; }
			TraceX.RemoveTraceFileListeners();

			// The listeners are already removed, so exactly one file must exist in the per-id
			// folder for group 3 and id G7.
			string file = Assert.Single(Directory.GetFiles(Path.Combine(m_Root, "By ID", "ID Group 3 - Grills", "ID G7")));
			Assert.Matches(@"Trace .* IDG7 [\d -]+\.csv$", file);
			string[] lines = File.ReadAllLines(file);
			Assert.Contains(lines, l => l.Contains("ID for this TraceFile") && l.Contains(";G7;"));
			Assert.Contains(lines, l => l.Contains("per id line"));
			// the uptime row shows the time since the system started
			string uptime = lines.Single(l => l.Contains("Systemstart vor")).Split(';')[4];
			// The value reads as days, hours, minutes and seconds, as in 3d 4h 5m 6s, and must not
			// be all zero.
			Assert.Matches(@"^\d+d \d+h \d+m \d+s$", uptime);
			Assert.NotEqual("0d 0h 0m 0s", uptime);
		}

		[Fact]
		public void WriteLine2And3_SenderColumnAndCallerCategory()
		{
			string file = Path.Combine(Directories.Trace.FullName, "sender.csv");
			TraceX.AddTraceFile(file);
			// Turning on OutputSender adds the sender column read at index 7.
			TraceX.OutputSender = true;
			try
			{
				TraceX.WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, "line with sender", sender: "GrillPage");
				TraceX.WriteLine3(TraceXLevel.Important, message: "line with caller");
			}
			finally { TraceX.OutputSender = false; }

			string[] lines = TraceLines(file);
			Assert.Equal("GrillPage", lines.Single(l => l.Contains("line with sender")).Split(';')[7]);
			// WriteLine3 is given no category; the category column then holds the calling file
			// name and member, plus a number in parentheses.
			Assert.Matches(@"^TracingTests\.cs\.WriteLine2And3_SenderColumnAndCallerCategory \(\d+\)$", lines.Single(l => l.Contains("line with caller")).Split(';')[2]);
		}

		[Fact]
		public void HostAndVersionInfo()
		{
			Assert.StartsWith("Version: ", TraceX.ApplicationShortVersionString);
			Assert.EndsWith("L", TraceX.ApplicationShortVersionString);
			Assert.Contains("Process ID " + Environment.ProcessId, TraceX.ApplicationVersionString);
			// Major and minor come first, then build and revision after Build:, then a slash and
			// further text.
			Assert.StartsWith("1.2 Build: 100.1800/", TraceX.GetVersionStringWithTimeStamp(new Version(1, 2, 100, 1800)));
			Assert.Equal(Environment.MachineName, TraceX.NetworkClientName);
		}

		[Fact]
		public void Directories_BuildFoldersBelowSubDirectory_AndRecreateThem()
		{
			Directories.ApplicationName = "DirApp";
			string app = Path.Combine(m_Root, "DirApp");

			Assert.Equal(app, Directories.LocalApplicationData.FullName);
			Assert.Equal(Path.Combine(app, "Log"), Directories.Trace.FullName);
			Assert.Equal(Path.Combine(app, "Data", "x.txt"), Directories.GetPathInDataDirectory("x.txt"));
			// Deleting the temp folder and reading Temp again must bring the folder back.
			Directory.Delete(Directories.Temp.FullName);
			Assert.True(Directory.Exists(Directories.Temp.FullName));
		}

		[Fact]
		public async Task Warning_SendsOneTraceMail_WithFilledTemplate()
		{
			var listener = new TcpListener(IPAddress.Loopback, 25);
			listener.Start();
			var mails = new ConcurrentQueue<string>();
			using var stop = new CancellationTokenSource();
			Task sink = Sink(listener, mails, stop.Token);
			TraceX.SmtpServer = "127.0.0.1";
			TraceX.SmtpSendTraceMails = true;
			// tests running beside this one may send mails too: no mail budget, mails picked by text
			TraceX.SendEmailCycleDuration = TimeSpan.Zero;
			try
			{
				TraceX.WriteInfo("below the mail level");
				TraceX.WriteWarning("grill overheats", "Grill", "250 C", sendAppCenter: false);
				// Waits up to ten seconds for the warning's mail; a mail for the info line would
				// fail the later check.
				Assert.True(SpinWait.SpinUntil(() => mails.Any(m => m.Contains("grill overheats")), TimeSpan.FromSeconds(10)));
				// The short pause lets a duplicate mail arrive, which the Single check below would
				// then catch.
				await Task.Delay(300);
			}
			finally
			{
				TraceX.SmtpSendTraceMails = false;
				TraceX.SmtpServer = "smtp.company.example";
				TraceX.SendEmailCycleDuration = TimeSpan.FromHours(4);
				// Cancelling before stopping the listener makes a pending accept end with
				// OperationCanceledException, which Sink swallows; the loop then sees the token
				// and awaiting Sink finishes.
				stop.Cancel();
				listener.Stop();
				await sink;
			}

			Assert.DoesNotContain(mails, m => m.Contains("below the mail level"));
			string mail = Assert.Single(mails, m => m.Contains("grill overheats"));
			Assert.Contains("RCPT TO:<trace@company.example>", mail);
			Assert.Contains("Subject: " + TraceX.ApplicationName + " | Level Warning | Trace Email", mail);
			Assert.Contains("<td>Nachricht</td><td>grill overheats</td>", mail);
			Assert.Contains("<td>TraceLevel</td><td>Warning</td>", mail);
			Assert.Contains("<td>Kategorie</td><td>Grill</td>", mail);
			Assert.Contains("<td>Argument</td><td>250 C</td>", mail);
			// No placeholder such as {0} or {3a} may be left unfilled in the template.
			Assert.DoesNotMatch(@"\{\d+a?\}", mail);
			Assert.DoesNotContain("<td>0d 0h 0m 0s</td>", mail);
		}

		/// <summary>A minimal SMTP server: each mail is queued as its header lines and decoded body.</summary>
		private static async Task Sink(TcpListener listener, ConcurrentQueue<string> mails, CancellationToken token)
		{
			while (!token.IsCancellationRequested)
			{
				try
				{
					using TcpClient client = await listener.AcceptTcpClientAsync(token);
					var stream = client.GetStream();
					var reader = new StreamReader(stream, Encoding.ASCII);
					var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
					var head = new StringBuilder();
					var body = new StringBuilder();
					bool inData = false, inBody = false;
					await writer.WriteLineAsync("220 sink");
					// ReadLineAsync returns null when the client closes, which ends the connection
					// without queuing a mail.
					while (await reader.ReadLineAsync(token) is string line)
					{
						// Before DATA, every command line is kept in the head and answered 250,
						// while the DATA line gets 354; after it, header lines join the head until
						// the blank line that starts the body.
						if (!inData)
						{
							head.AppendLine(line);
							inData = line.StartsWith("DATA");
							await writer.WriteLineAsync(inData ? "354 go on" : "250 OK");
						}
						else if (line == ".")
						{
							// The body lines are joined without breaks, so Base64 split over lines
							// decodes as one block to the UTF-8 text.
							mails.Enqueue(head + Encoding.UTF8.GetString(Convert.FromBase64String(body.ToString())));
							await writer.WriteLineAsync("250 queued");
							break;
						}
						else if (inBody) { body.Append(line); }
						else { head.AppendLine(line); inBody = line == ""; }
					}
				}
				catch (IOException) { }
				catch (OperationCanceledException) { }
			}
		}
	}
}
