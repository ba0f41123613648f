using System;
using System.Diagnostics;
using System.Text;
using Pelranix.Components.Extensions.Extensions;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Helpers
{
	/// <summary>
	/// Prüft, ob der DNS-Dienst (host-Rechner) aktuell ordnungsgemäß Anfragen abarbeiten kann.
	/// </summary>
	public class DnsCheck
	{
		/// <summary>
		/// Status des Checks.
		/// </summary>
		public enum ResultEnum
		{
			/// <summary>Es konnte nicht festgestellt werden, wie es um den DNS-Dienst bestellt ist.</summary>
			Unknown,
			/// <summary>Der DNS-Dienst ist ordnungsgemäß erreichbar und kann ordnungsgemäß Anfragen beantworten.</summary>
			Successful,
			/// <summary>Eine Anfrage hat zu lange gedauert, so dass man von Überlastung/Ausfall des DNS-Dienstes ausgehen muss.</summary>
			Timeout,
			/// <summary>Eine Antwort eingeht, aber möglicherweise könnten acht Antworten nicht funktionieren.</summary>
			Warning,
			/// <summary>Der DNS-Dienst antwortet, hat aber ein inkorrekten Response abgegeben!</summary>
			Failure,
			/// <summary>Beim Check ist eine Exception aufgetreten.</summary>
			Error
		}


		/// <summary>
		/// Zähler für die Durchführung - managt die NSLOOKUP-Daueranfrage.
		/// </summary>
		private static int s_IterationCounter;


		/// <summary>
		/// Führt die Prüfung durch, ob der DNS-Server von der 
		/// Applikation aus korrekt genutzt werden kann.
		/// </summary>
		/// <param name="dnsServer">Ip-Adresse des DNS-Servers</param>
		/// <param name="dnsDomainFormatString">Wird mit dem Iterationszähler als {0} formatiert, kann aber auch ohne Platzhalter verwendet werden.</param>
		/// <param name="timeout">Timeout innerhalb der eine Anfrage erbracht sein muss, ansonsten ist das Ergebnis "Timeout","</param>
		/// <returns>Das Ergebnis der DNS-Prüfung.</returns>
		public static ResultEnum Check(string dnsServer, string dnsDomainFormatString, int timeout)
		{
			StringBuilder nslookupOutputString;
			return Check(dnsServer, dnsDomainFormatString, timeout, out nslookupOutputString);
		}

		/// <summary>
		/// Führt die Prüfung durch, ob der DNS-Server von der 
		/// Applikation aus korrekt genutzt werden kann.
		/// </summary>
		/// <param name="dnsServer">Ip-Adresse des DNS-Servers</param>
		/// <param name="dnsDomainFormatString">Wird mit dem Iterationszähler als {0} formatiert, kann aber auch ohne Platzhalter verwendet werden.</param>
		/// <param name="timeout">Timeout innerhalb der eine Anfrage erbracht sein muss, ansonsten ist das Ergebnis "Timeout","</param>
		/// <param name="nslookupOutput">Optional: Output des NSLOOKUP-Commands</param>
		/// <returns>Das Ergebnis der DNS-Prüfung.</returns>
		public static ResultEnum Check(string dnsServer, string dnsDomainFormatString, int timeout, out StringBuilder nslookupOutput)
		{
			const string processName = "nslookup";
			nslookupOutput = null;
			// The counter is static and not thread-safe. It makes each query name differ when the
			// format string contains {0}, for example "t{0}.example.org" gives "t7.example.org".
			s_IterationCounter++;
			ResultEnum result;
			string arguments ="";
			var processOutput = new StringBuilder();
			try
			{
				bool finished = false;
				string dnsSearchString = string.Format(dnsDomainFormatString, s_IterationCounter);
				// Each value becomes a single nslookup argument, so whitespace, quotes and a
				// leading "-" are rejected. Empty values pass this check.
				if (!IsSafeArgument(dnsSearchString) || !IsSafeArgument(dnsServer))
				{
					throw new ArgumentException("Invalid nslookup argument.");
				}
				arguments = string.Format("{0} {1}", dnsSearchString, dnsServer);
				// erstelle Processinfo
				var processStartInfo = new ProcessStartInfo(processName, arguments)
				{
					CreateNoWindow = true,
					RedirectStandardOutput = true,
					UseShellExecute = false
				};
				using var process = new Process
				{
					StartInfo = processStartInfo
				};
				// solange der Prozess läuft, werden die Daten entgegen genommen
				process.OutputDataReceived += (sender, e) =>
				{
					// Lines arriving after the wait and grace period are dropped so the analysed
					// text stays fixed.
					if (!finished)
					{
						lock (processOutput)
						{
							processOutput.AppendLine(e.Data);
						}
					}
				};
				process.Start();
				// Lese Output und warte bis der Prozess erledigt hat:
				process.BeginOutputReadLine();
				// The timeout is in milliseconds.
				var exited = process.WaitForExit(timeout);
				// Output events are asynchronous and may still arrive after exit; this fixed wait
				// adds 1.5 s to every check.
				System.Threading.Thread.Sleep(1500);
				finished = true;
				string outputString = "";
				lock (processOutput)
				{
					outputString = processOutput.ToString();
				}
				// Ausgabe analysieren:
				if (!exited)
				{
					result = ResultEnum.Timeout;
					process.Kill(true);
				}
				else
				{
					result = AnalyseOutput(outputString, dnsServer, dnsSearchString);
				}
			}
			catch (Exception ex)
			{
				TraceX.WriteLine2(TraceXLevel.HandledException, TraceCategory.Extensions_Helper_DnsCheck, "HandledException bei Check", arguments, ex); 
				result = ResultEnum.Error;
			}
			// The output is returned even on a timeout or an error.
			nslookupOutput = processOutput;
			return result;
		}

		private static bool IsSafeArgument(string value)
		{
			if (string.IsNullOrEmpty(value)) { return true; }
			if (value.StartsWith("-")) { return false; }
			foreach (var c in value)
			{
				if (char.IsWhiteSpace(c) || c == '"') { return false; }
			}
			return true;
		}

		private static ResultEnum AnalyseOutput(string output, string dnsServer, string dnsSearchDomain)
		{
			bool correctDns = false;
			bool gotAnswer = false;
			// Output is lowercased, and lines are split on the platform newline.
			var lines = output.ToLower().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
			foreach (var line in lines)
			{
				if (!correctDns)
				{
					// Nothing counts until a "name" line for the queried domain appears.
					if (line.StartsWith("name") && line.Contains(dnsSearchDomain.ToLower()))
					{
						correctDns = true;
					}
					continue;
				}
				// Only the line right after the name line is inspected; anything else there ends
				// the loop as a failure. Both English and German labels are accepted.
				if (line.Contains("address") || line.Contains("adresse"))
				{
					gotAnswer = true;
					// This skips the label "address:" or "adresse:" (8 characters) to reach the
					// address.
					var ipAddress = line.SecureSubstring(8, int.MaxValue).Trim();
					// An IPv4 address gives 4 numeric parts. An IPv6 address with hex letters
					// fails the number check and is reported as a failure.
					var parts = ipAddress.Split(new[] { '.', ':' });
					if (parts.Length < 4)
					{
						gotAnswer = false;
						break;
					}
					foreach (var part in parts)
					{
						int dummy;
						if (!int.TryParse(part, out dummy))
						{
							gotAnswer = false;
							break;
						}
					}
					break;
				}
				break;
			}
			if (!gotAnswer)
			{
				return ResultEnum.Failure;
			}
			return ResultEnum.Successful;
		}
	}
}
