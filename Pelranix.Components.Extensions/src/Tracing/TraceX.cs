using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

using Pelranix.Components.Extensions;
using Pelranix.Components.Extensions.Classes.Enumerations;
using Pelranix.Components.Extensions.Exceptions;
using Pelranix.Components.Extensions.Extensions;
using Pelranix.Components.Extensions.Settings;

namespace Pelranix.Components.Extensions.Tracing
{
	/// <summary>
    /// Class TraceX
    /// </summary>
    public class TraceX
	{
		#region public const
		public const string InvalidString = "INVALID";
		#endregion
		#region private const

		#endregion
		#region private var
		private static string s_ApplicationName = string.Empty;
		private static char s_SeperatorChar = ';';
		private static TraceXLevel s_TraceLevel = TraceXLevel.Informational;
		private static TraceXLevel s_StackTraceLevel = TraceXLevel.Warning;
		private static Dictionary<string, TraceListener> s_OwnTraceListeners = new Dictionary<string, TraceListener>();
		private static List<string> s_OwnTraceListenerFileNames = new List<string>();
		private static bool s_WriteStackTrace = false;
		private static DateTime? s_TimeStampLastTraceFile = null;
		private static ConcurrentDictionary<Tuple<object, int>, TextWriterTraceListener> s_DictTraceListenerById =
			new ConcurrentDictionary<Tuple<object, int>, TextWriterTraceListener>();

		private static ConcurrentDictionary<int, string> s_DictFolderNamesForDifferentIdGroups = new ConcurrentDictionary<int, string>();

		private static DateTime s_LastSendEmailCycleStart = DateTime.MinValue;
		private static int s_SendEmailCycleMailCount = 0;

		private static TraceXLevel s_SmtpLevel = TraceXLevel.Warning;
		private static string s_SmtpServer = "smtp.company.example";
		private static string s_SmtpAuthUser = "";
		private static bool s_SmtpSendTraceMails = false;
		private static string s_SmtpAuthPassword = "";
		private static string[] s_SmtpReceipientsInfo = { "trace@company.example" };
		private static string[] s_SmtpReceipientsWarning = { "trace@company.example" };
		private static string[] s_SmtpReceipientsException = { "trace@company.example" };
		private static bool? s_SmtpUseDefaultCredentials = null;
		private static string s_SmtpSubject = "{0} | Level {1} | Trace Email";
		private static string s_SmtpFrom = @"do-not-response@company.example";
		private static int s_SmtpMaxSendErrors = 5;
		private static int s_SmtpSendErrorCounter = 0;

		private static string s_TalentClientVersionString = string.Empty;
		private static string s_NetworkDnsName = string.Empty;
		private static string s_NetworkIp = string.Empty;
		private static string s_NetworkMac = string.Empty;
		private static string[] s_NetworkMacs = null;
		private static string[] s_NetworkIps = null;
		private static bool s_NetworkMacIsValid = false;
		private static bool s_NetworkIpIsValid = false;
		private static string s_NetworkClientName = string.Empty;
		private static string s_NetworkTraceDir = string.Empty;
		private static string s_NetworkFirstIpV4 = string.Empty;
		private static string s_NetworkProgramDir = string.Empty;
		private static string s_NetworkDataDir = string.Empty;

		public static List<TraceXWriteLineDelegate> s_TraceXWriteLineDelegates = new List<TraceXWriteLineDelegate>();

		private static Version s_ApplicationVersion = null;
		private static string s_ApplicationShortVersionString = null;
		private static string s_ApplicationVersionString = null;

		private static string s_XfVersionString = string.Empty;
		private static int s_XfBuildNumber = 0;

		public delegate bool SendTraceEmailAlternativeConditionDelegate(TraceXLevel level, string message, string category, object argument, Exception exp, string sender = null, object id = null, int idGroup = 0, bool onlyToIdTrace = false, int sendEmailCycleMailCount = -1);
		public delegate void TraceXWriteLineDelegate(TraceXLevel level, string message, string category, object argument, Exception exp, string sender = null, object id = null, int idGroup = 0, bool onlyToIdTrace = false);
		public delegate void AppcenterTrackErrorDelegate(Exception exception, IDictionary<string, string> properties = null);
		public delegate void AppcenterTrackEventDelegate(string name, IDictionary<string, string> properties = null);
		public static AppcenterTrackEventDelegate AppcenterTrackEvent { get; set; }
		public static AppcenterTrackErrorDelegate AppcenterTrackError { get; set; }

		#endregion

		#region public

		/// <summary>
		/// Gets or sets the send trace email alternative condition.
		/// </summary>
		/// <value>
		/// The send trace email alternative condition.
		/// </value>
		public static SendTraceEmailAlternativeConditionDelegate SendTraceEmailAlternativeCondition { get; set; }

		/// <summary>
		/// Anstelle von GetEntryAssembly wird versucht, diesen Type als Hauptkomponente zu nutzen
		/// </summary>
		public static Type TypeForVersionString { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether [useStack trace as category if null].
		/// </summary>
		/// <value>
		///   <c>true</c> if [useStack trace as category if null]; otherwise, <c>false</c>.
		/// </value>
		public static bool UseStackTraceAsCategoryIfNull { get; set; }

		/// <summary>
		/// Gets or sets the directory_ trace by id_ base folder.
		/// </summary>
		/// <value>
		/// The directory_ trace by id_ base folder.
		/// </value>
		public static string Directory_TraceById_BaseFolder { get; set; }

		/// <summary>
		/// Gets or sets the get sender func.
		/// </summary>
		/// <value>
		/// The get sender func.
		/// </value>
		public static Func<string> GetSenderFunc { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [output sender].
		/// </summary>
		/// <value>
		/// <c>true</c> if [output sender]; otherwise, <c>false</c>.
		/// </value>
		public static bool OutputSender { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [call write line prae functions].
		/// </summary>
		/// <value>
		/// <c>true</c> if [call write line prae functions]; otherwise, <c>false</c>.
		/// </value>
		public static bool CallWriteLinePraeFunctions { get; set; }

		/// <summary>
		/// Gets or sets the send email cycle duration.
		/// </summary>
		/// <value>
		/// The send email cycle duration.
		/// </value>
		public static TimeSpan SendEmailCycleDuration { get; set; }

		/// <summary>
		/// Gets or sets the send email cycle maximum mails.
		/// </summary>
		/// <value>
		/// The send email cycle maximum mails.
		/// </value>
		public static int SendEmailCycleMaximumMails { get; set; }

		/// <summary>
		/// Gets or sets the type of the main assembly.
		/// </summary>
		/// <value>
		/// The type of the main assembly.
		/// </value>
		public static Type MainAssemblyType { get; set; }

		/// <summary>
		/// Gets or sets the stack trace level.
		/// </summary>
		/// <value>
		/// The stack trace level.
		/// </value>
		public static TraceXLevel StackTraceLevel
		{
			set { s_StackTraceLevel = value; }
			get { return s_StackTraceLevel; }
		}

		/// <summary>
		/// Gets the time stamp last trace file.
		/// </summary>
		/// <value>
		/// The time stamp last trace file.
		/// </value>
		public static DateTime? TimeStampLastTraceFile
		{
			get { return s_TimeStampLastTraceFile; }
		}

		/// <summary>
		/// Gets the network first ip v4.
		/// </summary>
		/// <value>
		/// The network first ip v4.
		/// </value>
        public static string NetworkFirstIpV4
		{
			get { return s_NetworkFirstIpV4; }
		}

		/// <summary>
		/// Gets the name of the network client.
		/// </summary>
		/// <value>
		/// The name of the network client.
		/// </value>
		public static string NetworkClientName
		{
			get { return s_NetworkClientName; }
		}

		/// <summary>
		/// Gets the network mac.
		/// </summary>
		/// <value>
		/// The network mac.
		/// </value>
		public static string NetworkMac
		{
			get { return s_NetworkMac; }
		}

		/// <summary>
		/// Gets the network ip.
		/// </summary>
		/// <value>
		/// The network ip.
		/// </value>
		public static string NetworkIp
		{
			get { return s_NetworkIp; }
		}

		/// <summary>
		/// Gets the network macs.
		/// </summary>
		/// <value>
		/// The network macs.
		/// </value>
		public static string[] NetworkMacs
		{
			get { return s_NetworkMacs; }
		}

		/// <summary>
		/// Gets the network ips.
		/// </summary>
		/// <value>
		/// The network ips.
		/// </value>
		public static string[] NetworkIps
		{
			get { return s_NetworkIps; }
		}

		/// <summary>
		/// Gets a value indicating whether [network mac is valid].
		/// </summary>
		/// <value>
		///   <c>true</c> if [network mac is valid]; otherwise, <c>false</c>.
		/// </value>
		public static bool NetworkMacIsValid
		{
			get { return s_NetworkMacIsValid; }
		}

		/// <summary>
		/// Gets a value indicating whether [network ip is valid].
		/// </summary>
		/// <value>
		///   <c>true</c> if [network ip is valid]; otherwise, <c>false</c>.
		/// </value>
		public static bool NetworkIpIsValid
		{
			get { return s_NetworkIpIsValid; }
		}

		/// <summary>
		/// Gets the name of the network DNS.
		/// </summary>
		/// <value>
		/// The name of the network DNS.
		/// </value>
		public static string NetworkDnsName
		{
			get { return s_NetworkDnsName; }
		}

		/// <summary>
		/// Gets the network trace dir.
		/// </summary>
		/// <value>
		/// The network trace dir.
		/// </value>
        public static string NetworkTraceDir
		{
			get
			{
				// These are read lazily and retried while still empty. A failed read therefore
				// repeats on every access.
				if (string.IsNullOrEmpty(s_NetworkTraceDir))
				{
					ReadNetworkDirNames();
				}

				return s_NetworkTraceDir;
			}
		}

		/// <summary>
		/// Gets the network data dir.
		/// </summary>
		/// <value>
		/// The network data dir.
		/// </value>
        public static string NetworkDataDir
		{
			get
			{
				if (string.IsNullOrEmpty(s_NetworkDataDir)) ReadNetworkDirNames();
				return s_NetworkDataDir;
			}
		}

		/// <summary>
		/// Gets the network program dir.
		/// </summary>
		/// <value>
		/// The network program dir.
		/// </value>
        public static string NetworkProgramDir
		{
			get
			{
				if (string.IsNullOrEmpty(s_NetworkProgramDir)) ReadNetworkDirNames();
				return s_NetworkProgramDir;
			}
		}

		/// <summary>
		/// Gets or sets the name of the application.
		/// </summary>
		/// <value>
		/// The name of the application.
		/// </value>
		public static string ApplicationName
		{
			set
			{
                // Null, whitespace and unchanged values are ignored, so the name can never be
                // cleared once set. The value is also copied to Directories, which uses it in
                // trace file names.
                if (value != s_ApplicationName
                    && !string.IsNullOrWhiteSpace(value)
                    )
                {
                    s_ApplicationName = value;
                    Directories.ApplicationName = value;
                }
            }

			get { return s_ApplicationName; }
		}

		/// <summary>
		/// Gets or sets the talent client version string.
		/// </summary>
		/// <value>
		/// The talent client version string.
		/// </value>
		public static string TalentClientVersionString
		{
			set
			{
				if (value != s_TalentClientVersionString)
				{
					// Null is stored as empty, so the mail body check for a non-empty string skips
					// it.
					if (value == null)
					{
						s_TalentClientVersionString = string.Empty;
					}
					else s_TalentClientVersionString = value;
				}
			}

			get { return s_TalentClientVersionString; }
		}

		/// <summary>
		/// Gets or sets the smtp max send errors.
		/// </summary>
		/// <value>
		/// The smtp max send errors.
		/// </value>
		public static int SmtpMaxSendErrors
		{
			set
			{
				if (value != s_SmtpMaxSendErrors) { s_SmtpMaxSendErrors = value; }
			}

			get { return s_SmtpMaxSendErrors; }
		}

		/// <summary>
		/// Gets or sets the smtp use default credentials.
		/// </summary>
		/// <value>
		/// The smtp use default credentials.
		/// </value>
		public static bool? SmtpUseDefaultCredentials
		{
			set
			{
				s_SmtpUseDefaultCredentials = value;
			}
			get
			{
				return s_SmtpUseDefaultCredentials;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [smtp send trace mails].
		/// </summary>
		/// <value>
		///   <c>true</c> if [smtp send trace mails]; otherwise, <c>false</c>.
		/// </value>
		public static bool SmtpSendTraceMails
		{
			set
			{
				if (value != s_SmtpSendTraceMails)
				{
					s_SmtpSendTraceMails = value;
				}
			}

			get { return s_SmtpSendTraceMails; }
		}

		/// <summary>
		/// Gets or sets the smtp level.
		/// </summary>
		/// <value>
		/// The smtp level.
		/// </value>
		public static TraceXLevel SmtpLevel
		{
			set
			{
				if (value != s_SmtpLevel)
				{
					s_SmtpLevel = value;
				}
			}

			get { return s_SmtpLevel; }
		}

		/// <summary>
		/// Gets or sets from.
		/// </summary>
		/// <value>
		/// From.
		/// </value>
		public static string SmtpFrom
		{
			set
			{
				if (value != s_SmtpFrom)
				{
					s_SmtpFrom = value;
				}
			}

			get { return s_SmtpFrom; }
		}

		/// <summary>
		/// Gets or sets the smtp subject.
		/// </summary>
		/// <value>
		/// The smtp subject.
		/// </value>
		public static string SmtpSubject
		{
			set
			{
				if (value != s_SmtpSubject)
				{
					s_SmtpSubject = value;
				}
			}

			get { return s_SmtpSubject; }
		}

		/// <summary>
		/// Gets or sets the smtp receipients information.
		/// </summary>
		/// <value>
		/// The smtp receipients information.
		/// </value>
		public static string[] SmtpReceipientsInfo
		{
			set
			{
				if (value != s_SmtpReceipientsInfo)
				{
					s_SmtpReceipientsInfo = value;
				}
			}

			get { return s_SmtpReceipientsInfo; }
		}

		/// <summary>
		/// Gets or sets the smtp receipients warning.
		/// </summary>
		/// <value>
		/// The smtp receipients warning.
		/// </value>
		public static string[] SmtpReceipientsWarning
		{
			set
			{
				if (value != s_SmtpReceipientsWarning)
				{
					s_SmtpReceipientsWarning = value;
				}
			}

			get { return s_SmtpReceipientsWarning; }
		}

		/// <summary>
		/// Gets or sets the smtp receipients exception.
		/// </summary>
		/// <value>
		/// The smtp receipients exception.
		/// </value>
		public static string[] SmtpReceipientsException
		{
			set
			{
				if (value != s_SmtpReceipientsException)
				{
					s_SmtpReceipientsException = value;
				}
			}

			get { return s_SmtpReceipientsException; }
		}

		/// <summary>
		/// Gets or sets the smtp auth password.
		/// </summary>
		/// <value>
		/// The smtp auth password.
		/// </value>
		public static string SmtpAuthPassword
		{
			set
			{
				if (value != s_SmtpAuthPassword)
				{
					s_SmtpAuthPassword = value;
				}
			}

			get { return s_SmtpAuthPassword; }
		}

		/// <summary>
		/// Gets or sets the name of the smtp auth user.
		/// </summary>
		/// <value>
		/// The name of the smtp auth user.
		/// </value>
		public static string SmtpAuthUser
		{
			set
			{
				if (value != s_SmtpAuthUser)
				{
					s_SmtpAuthUser = value;
				}
			}

			get { return s_SmtpAuthUser; }
		}

		/// <summary>
		/// Gets or sets the smtp server.
		/// </summary>
		/// <value>
		/// The smtp server.
		/// </value>
		public static string SmtpServer
		{
			set
			{
				if (value != s_SmtpServer)
				{
					s_SmtpServer = value;
				}
			}

			get { return s_SmtpServer; }
		}

		/// <summary>
		/// Gets the seperator character.
		/// </summary>
		/// <value>
		/// The seperator character.
		/// </value>
		public static char SeperatorChar
		{
			get
			{
				return s_SeperatorChar;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [write stack trace].
		/// </summary>
		/// <value>
		/// <c>true</c> if [write stack trace]; otherwise, <c>false</c>.
		/// </value>
		public static bool WriteStackTrace
		{
			set
			{
				s_WriteStackTrace = value;
			}

			get
			{
				return s_WriteStackTrace;
			}
		}

		/// <summary>
		/// Gets the system uptime string.
		/// </summary>
		/// <value>
		/// The system uptime string.
		/// </value>
		public static string SystemUptimeString
		{
			get
			{
				TimeSpan tsUpTime = SystemUptime;
				return String.Format("{0}d {1}h {2}m {3}s", tsUpTime.Days, tsUpTime.Hours, tsUpTime.Minutes, tsUpTime.Seconds);
			}
		}

		/// <summary>
		/// Gets the system uptime.
		/// </summary>
		/// <value>
		/// The system uptime.
		/// </value>
		public static TimeSpan SystemUptime
		{
			get
			{
                return TimeSpan.FromMilliseconds(Environment.TickCount64);
			}
		}

		/// <summary>
		/// Parses the cim date time.
		/// </summary>
		/// <param name="wmiDate">The WMI date.</param>
		/// <returns></returns>
		private static DateTime ParseCimDateTime(string wmiDate)
		{
			var dt = DateTime.MinValue;
			// CIM time looks like yyyymmddHHmmss.mmmmmmsUUU. Cutting at '.'+4 keeps the
			// milliseconds, giving 18 characters, and the offset is ignored. Input without a '.'
			// or of another length returns DateTime.MinValue.
			if (wmiDate != null && wmiDate.IndexOf('.') != -1)
			{
				//format CIM_DATETIME = yyyymmddHHmmss.mmmmmmsUUU
				string dmtfDate = wmiDate.Substring(0, wmiDate.IndexOf('.') + 4); // Remove microsecond portion
				if (dmtfDate.Length == 18)
				{
					int year = Convert.ToInt32(dmtfDate.Substring(0, 4));
					int month = Convert.ToInt32(dmtfDate.Substring(4, 2));
					int day = Convert.ToInt32(dmtfDate.Substring(6, 2));
					int hour = Convert.ToInt32(dmtfDate.Substring(8, 2));
					int minute = Convert.ToInt32(dmtfDate.Substring(10, 2));
					int second = Convert.ToInt32(dmtfDate.Substring(12, 2));
					int millisec = Convert.ToInt32(dmtfDate.Substring(15, 3));
					dt = new DateTime(year, month, day, hour, minute, second, millisec);
				}
			}

			return dt;
		}

		/// <summary>
		/// Gets a value indicating whether [own trace listener exist].
		/// </summary>
		/// <value>
		///   <c>true</c> if [own trace listener exist]; otherwise, <c>false</c>.
		/// </value>
		public static bool OwnTraceListenerExist
		{
			// This assumes Trace starts with exactly one listener, so any extra listener counts as
			// an own listener.
			get { return (Trace.Listeners.Count > 1); }
		}

		/// <summary>
		/// Gets or sets the trace level.
		/// </summary>
		/// <value>
		/// The trace level.
		/// </value>
		public static TraceXLevel TraceLevel
		{
			set
			{
				if (value != s_TraceLevel)
				{
					if (value == TraceXLevel.None)
					{
						// Listeners are closed before the new level is stored. The change is then
						// logged at Verbose, so it is recorded only when the new level lets
						// Verbose through.
						SwitchListenerOffline();
					}
					else
					{
						// Listeners are reopened only when leaving None. Changing between two
						// non-None levels leaves the files alone.
						if (s_TraceLevel == TraceXLevel.None)
						{
							SwitchListenerOnline();
						}
					}
					s_TraceLevel = value;
					WriteLine(TraceXLevel.Verbose, "TraceOutputLevel changed", "TraceX", value.ToString(), null, "");
				}
			}

			get { return s_TraceLevel; }
		}

		/// <summary>
		/// Initializes the <see cref="TraceX"/> class.
		/// </summary>
		static TraceX()
		{
			s_ApplicationName = string.Empty;
			s_SeperatorChar = ';';
			s_TraceLevel = TraceXLevel.Informational;
			s_StackTraceLevel = TraceXLevel.Warning;
			s_OwnTraceListeners = new Dictionary<string, TraceListener>();
			s_OwnTraceListenerFileNames = new List<string>();
			s_WriteStackTrace = false;
			s_TimeStampLastTraceFile = null;

			s_LastSendEmailCycleStart = DateTime.MinValue;
			s_SendEmailCycleMailCount = 0;

			s_SmtpLevel = TraceXLevel.Warning;
			s_SmtpServer = "smtp.company.example";
			s_SmtpAuthUser = "";
			s_SmtpSendTraceMails = false;
			s_SmtpAuthPassword = "";
			s_SmtpReceipientsInfo = new string[] { "trace@company.example" };
			s_SmtpReceipientsWarning = new string[] { "trace@company.example" };
			s_SmtpReceipientsException = new string[] { "trace@company.example" };
			s_SmtpUseDefaultCredentials = null;
			s_SmtpSubject = "{0} | Level {1} | Trace Email";
			s_SmtpFrom = @"do-not-response@company.example";
			s_SmtpMaxSendErrors = 5;
			s_SmtpSendErrorCounter = 0;

			s_TalentClientVersionString = string.Empty;
			s_NetworkDnsName = string.Empty;
			s_NetworkIp = string.Empty;
			s_NetworkMac = string.Empty;
			s_NetworkMacs = null;
			s_NetworkIps = null;
			s_NetworkMacIsValid = false;
			s_NetworkIpIsValid = false;
			s_NetworkClientName = string.Empty;
			s_NetworkTraceDir = string.Empty;
			s_NetworkFirstIpV4 = string.Empty;
			s_NetworkProgramDir = string.Empty;
			s_NetworkDataDir = string.Empty;

			s_ApplicationVersion = null;
			s_ApplicationShortVersionString = null;
			s_ApplicationVersionString = null;

			s_XfVersionString = string.Empty;
			s_XfBuildNumber = 0;
            
            OutputSender = false;
            s_DictTraceListenerById = new ConcurrentDictionary<Tuple<object, int>, TextWriterTraceListener>();
			s_DictFolderNamesForDifferentIdGroups = new ConcurrentDictionary<int, string>();


			SendEmailCycleDuration = TimeSpan.FromHours(4);
			SendEmailCycleMaximumMails = 25;
			// Network data is not read on mobile platforms during static init. InitFromXamarin
			// reads it later, once the platform host is ready.
			if (
				(EnvironmentEx.CurrentPlatform != Platform.Android)
				&& (EnvironmentEx.CurrentPlatform != Platform.Ios)
				) ReadNetworkParameters();

			// Delegates registered before the first use of TraceX do not exist yet. This only
			// resets the static field that was initialised above.
			s_TraceXWriteLineDelegates = new List<TraceXWriteLineDelegate>();
		}

        public static void InitFromXamarin(Type typeForVersionString)
        {
            TypeForVersionString = typeForVersionString;
            ReadNetworkParameters();
        }

        /// <summary>
        /// Reads the network parameters.
        /// </summary>
        private static void ReadNetworkParameters()
		{
			try
			{
                if (EnvironmentEx.CurrentPlatform == Platform.Ios)
                {
                    s_NetworkDnsName = "localhost";
                }
                else
                {
                    s_NetworkDnsName = NormalizeNetworkString(Dns.GetHostName());
                }

                // The DNS lookup is started first, and the machine name is read while it runs.
                // ReadIpAdresses then blocks on the result.
                IAsyncResult getHostAddressesResult = Dns.BeginGetHostAddresses(s_NetworkDnsName,
					null,
					null);

				s_NetworkClientName = NormalizeNetworkString(Environment.MachineName);

				ReadIpAdresses(getHostAddressesResult);

				ReadMacAdresses();

			}
			catch (Exception exception)
			{
                WriteLine2(TraceXLevel.Exception,
                    TraceCategory.TraceX,
                    message: "ReadNetworkParameters wirft Exception",
                    exp: exception);
			}
		}

		/// <summary>
		/// Reads the ip adresses.
		/// </summary>
		/// <param name="getHostAddressesResult">The pending host address lookup.</param>
		private static void ReadIpAdresses(IAsyncResult getHostAddressesResult)
		{
			IPAddress[] ipHosts = null;
			string IpHostsExptionString = "";
			try
			{
                if(getHostAddressesResult!=null)
				    ipHosts = Dns.EndGetHostAddresses(getHostAddressesResult);
			}
			catch (Exception ex)
			{
				WriteLine2(TraceXLevel.Warning,
					TraceCategory.TraceX,
					message: "ReadIpAdresses wirft Exception",
					exp: ex);

				IpHostsExptionString = ex.Message;
				ipHosts = null;
			}

			if (ipHosts != null)
			{
                s_NetworkIps = ipHosts.ToArrayOfType(x => x.ToString());
                s_NetworkIp = string.Empty;
                foreach (IPAddress ip in ipHosts)
				{
					// Only the first IPv4 address is kept. It stays as set for the life of the
					// process, even if this is called again through InitFromXamarin.
					if (s_NetworkFirstIpV4 == string.Empty)
					{
						if (ip.AddressFamily == AddressFamily.InterNetwork)
						{
							s_NetworkFirstIpV4 = ip.ToString();
						}
					}

					s_NetworkIp = s_NetworkIp + NormalizeNetworkString(ip.ToString()) + " ";
				}

				// An empty address list still counts as valid and leaves NetworkIp empty.
				s_NetworkIpIsValid = true;
			}
			else
			{
				// On failure the text keeps the INVALID marker plus the error message, so the
				// email and the trace show why the addresses are missing.
				s_NetworkIp = InvalidString;
				s_NetworkIp = s_NetworkIp + " read was not successful: " + IpHostsExptionString;
				s_NetworkIps = new string[] { s_NetworkIp };
				s_NetworkIpIsValid = false;
			}
		}

		/// <summary>
		/// Reads the network dir names.
		/// </summary>
        private static void ReadNetworkDirNames()
		{
			try
			{
				if (MonoHelper.IsRunningOnMono)
				{
					s_NetworkTraceDir = Directories.Trace.FullName;
					s_NetworkTraceDir = s_NetworkTraceDir.Replace(':', '$');
					s_NetworkTraceDir = "/" + s_NetworkFirstIpV4 + s_NetworkTraceDir;

					s_NetworkDataDir = Directories.Data.FullName;
					s_NetworkDataDir = s_NetworkDataDir.Replace(':', '$');
					s_NetworkDataDir = "/" + s_NetworkFirstIpV4 + s_NetworkDataDir;
				}
				else
				{
					s_NetworkTraceDir = Directories.Trace.FullName;
					s_NetworkTraceDir = s_NetworkTraceDir.Replace(':', '$');
					s_NetworkTraceDir = @"\\" + s_NetworkFirstIpV4 + @"\" + s_NetworkTraceDir;

					s_NetworkDataDir = Directories.Data.FullName;
					s_NetworkDataDir = s_NetworkDataDir.Replace(':', '$');
					s_NetworkDataDir = @"\\" + s_NetworkFirstIpV4 + @"\" + s_NetworkDataDir;
				}

				// The program directory always uses the UNC form, even on Mono.
				s_NetworkProgramDir = Path.GetDirectoryName((Process.GetCurrentProcess().MainModule.FileName));
				s_NetworkProgramDir = s_NetworkProgramDir.Replace(':', '$');
				s_NetworkProgramDir = @"\\" + s_NetworkFirstIpV4 + @"\" + s_NetworkProgramDir;
			}
			catch (Exception ex)
			{
				WriteLine2(TraceXLevel.Warning,
                    TraceCategory.TraceX,
					message: "HandledException bei ReadNetworkDirNames",
					exp: ex);
			}
		}

		/// <summary>
		/// Reads the mac adresses.
		/// </summary>
		public static void ReadMacAdresses()
		{
			string[] mac = null;
			try
			{
				mac = GetMacAddresses();
			}
			catch (Exception exception)
			{
				WriteLine2(TraceXLevel.Informational,
                    TraceCategory.TraceX,
					message: "ReadMacAdresses wirft Exception",
					exp: exception);

				s_NetworkMac = InvalidString;
				s_NetworkMac = s_NetworkMac + " read was not successful: " + exception.Message;
				s_NetworkMacs = new string[] { s_NetworkMac };
				s_NetworkMacIsValid = false;
				mac = null;
			}

			if (mac != null)
			{
				s_NetworkMacs = mac;
				s_NetworkMac = string.Empty;
				foreach (string m in mac)
				{
					// The entries are joined with " | ", so the joined string ends with a trailing
					// separator.
					s_NetworkMac = s_NetworkMac + m + " | ";
				}

				s_NetworkMac = NormalizeNetworkString(s_NetworkMac);
				s_NetworkMacIsValid = true;

			}
		}

		/// <summary>
		/// Gets the mac addresses.
		/// </summary>
		/// <returns></returns>
		public static string[] GetMacAddresses()
		{
			string[] adr = MonoHelper.GetNetworkInterfaces();

			return adr;
		}

		/// <summary>
		/// Normalizes the network string.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		private static string NormalizeNetworkString(string source)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in source)
			{
				// Control characters and symbols become "-", so host names and addresses cannot
				// break trace lines or the HTML. Spaces and punctuation are kept.
				if (char.IsLetterOrDigit(c) || char.IsPunctuation(c) || c == ' ')
				{
					sb.Append(c);
				}
				else
				{
					sb.Append("-");
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Converts the build2 date time.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <returns></returns>
		public static string ConvertBuild2DateTime(Version version)
		{
			string s = "unkown";
			try
			{

				DateTime d = new DateTime(2000, 1, 1);

				int date = version.Build;
				d = d.AddDays(date);

				int time = version.Revision;
				// Build counts days from 1 Jan 2000 and Revision counts two-second steps. For
				// example, Build 100 with Revision 1800 gives 10 Apr 2000 01:00:00. Dots, colons
				// and spaces are then removed or replaced, which makes the result usable in file
				// names.
				d = d.AddSeconds(time * 2);

				s = d.ToString();
				s = s.Replace(".", string.Empty);
				s = s.Replace(":", string.Empty);
				s = s.Replace(" ", "-");
			}
			catch
			{
			}

			return s;
		}

		/// <summary>
		/// Gets the version string with time stamp.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <returns></returns>
		public static string GetVersionStringWithTimeStamp(Version version)
		{
			// This throws when version is null. ConvertBuild2DateTime alone does not.
			return version.Major.ToString() + "." + version.Minor.ToString() + " Build: " + version.Build.ToString() + "." + version.Revision.ToString() + "/" + ConvertBuild2DateTime(version);

		}

		/// <summary>
		/// Gets the application version.
		/// </summary>
		/// <value>
		/// The application version.
		/// </value>
		public static Version ApplicationVersion
		{
			get
			{
				if (s_ApplicationVersion == null)
				{
					ReadApplicationVersion();
				}
				return s_ApplicationVersion;
			}
		}

		/// <summary>
		/// Gets the application short version string.
		/// </summary>
		/// <value>
		/// The application short version string.
		/// </value>
		public static string ApplicationShortVersionString
		{
			get
			{
                // Any getter triggers ReadApplicationVersion, which fills all three version fields
                // together.
                if (s_ApplicationShortVersionString == null)
                {
                    ReadApplicationVersion();
                }
                return s_ApplicationShortVersionString;
			}
		}

		/// <summary>
		/// Gets the application version string.
		/// </summary>
		/// <value>
		/// The application version string.
		/// </value>
		public static string ApplicationVersionString
		{
			get
			{
                if(s_ApplicationVersionString == null)
                {
                    ReadApplicationVersion();
                }
				return s_ApplicationVersionString;
			}
		}

        /// <summary>
        /// Sets the xf build version string.
        /// </summary>
        /// <param name="versionString">The version string.</param>
        /// <param name="buildNumber">The build number.</param>
        public static void SetXfBuildVersionString(string versionString, int buildNumber)
        {
            s_XfBuildNumber = buildNumber;
            s_XfVersionString = versionString;
            ReadApplicationVersion();
        }

		/// <summary>
		/// Reads the application version.
		/// </summary>
		private static void ReadApplicationVersion()
		{
			try
			{
				int pid = 0;
				string versionString = string.Empty;
				string name = string.Empty;
				string codebase = string.Empty;

				try
				{
					pid = Process.GetCurrentProcess().Id;
				}
				catch { }

				Assembly assembly = null;


				// The lookup order is TypeForVersionString, then the entry assembly, then
				// MainAssemblyType, then the executing and calling assemblies. The first non-null
				// result wins.
				if(TypeForVersionString!=null)
				{
					assembly = TypeForVersionString.Assembly;
				}

                if(assembly==null)
				{
					assembly = Assembly.GetEntryAssembly();
				}

				if (assembly == null && MainAssemblyType != null)
				{
					assembly = Assembly.GetAssembly(MainAssemblyType);
				}
				if (assembly == null)
				{
					assembly = Assembly.GetExecutingAssembly();
				}
				if (assembly == null)
				{
					assembly = Assembly.GetCallingAssembly();
				}

				if (assembly != null)
				{
					AssemblyName aname = assembly.GetName();
					if (aname != null)
					{
						name = aname.Name;
						codebase = aname.CodeBase;
						s_ApplicationVersion = aname.Version;
						versionString = GetVersionStringWithTimeStamp(s_ApplicationVersion);
					}
				}
                
                // A positive Xf build number replaces the assembly-derived text with "#build
                // vversion". The build time stamp is kept when an assembly version was found.
                if(s_XfBuildNumber>0)
                {
                    versionString = String.Format("#{0} v{1}", s_XfBuildNumber, s_XfVersionString);
                    if(s_ApplicationVersion!=null)
                    {
                        versionString = versionString + "/" + ConvertBuild2DateTime(s_ApplicationVersion);
                    }
                }


                // The single-letter suffix is appended straight after the version: W by default, U
                // under Ubuntu on Windows, and L on Mono.
                string linuxString = "W";
				if (MonoHelper.IsRunningUbuntuOnWindows) linuxString = "U";
				else if (MonoHelper.IsRunningOnMono)
				{
					linuxString = "L";
				}

				s_ApplicationVersionString = String.Format("Application {0}, Version: {1}{2}, Process ID {3}, Filename {4}", name, versionString, linuxString, pid, codebase);
				s_ApplicationShortVersionString = "Version: " + versionString + linuxString;
			}
			catch (Exception exception)
			{
				// On failure both strings hold the error text. Because they are no longer null,
				// the getters do not retry on later calls.
				s_ApplicationVersionString = String.Format("unknown (error: {0})", exception.Message);
				s_ApplicationShortVersionString = String.Format("unknown (error: {0})", exception.Message);

				WriteLine2(TraceXLevel.HandledException,
                    TraceCategory.TraceX,
					message: "Handled Exception bei Get ApplicationVersionString",
					exp: exception);
			}
		}

		/// <summary>
		/// Gets the common version string.
		/// </summary>
		/// <value>
		/// The common version string.
		/// </value>
		public static string CommonVersionString
		{
			get
			{
				return "Common Version: " + GetVersionStringWithTimeStamp(Assembly.GetCallingAssembly().GetName().Version);
			}
		}

		/// <summary>
		/// Adds the write line prae function.
		/// </summary>
		/// <param name="traceXWriteLineDelegate">The trace x write line delegate.</param>
		public static void AddWriteLinePraeFunction(TraceXWriteLineDelegate traceXWriteLineDelegate)
		{
			s_TraceXWriteLineDelegates.Add(traceXWriteLineDelegate);
		}

		/// <summary>
		/// Removes the write line prae function.
		/// </summary>
		/// <param name="traceXWriteLineDelegate">The trace x write line delegate.</param>
		public static void RemoveWriteLinePraeFunction(TraceXWriteLineDelegate traceXWriteLineDelegate)
		{
			s_TraceXWriteLineDelegates.Remove(traceXWriteLineDelegate);
		}

		/// <summary>
		/// Clears the write line prae function.
		/// </summary>
		public static void ClearWriteLinePraeFunction()
		{
			s_TraceXWriteLineDelegates.Clear();
		}

		/// <summary>
		/// Adds the trace file.
		/// </summary>
		/// <returns></returns>
		public static string AddTraceFile()
		{
			DateTime now = DateTime.Now;
			s_TimeStampLastTraceFile = now;

			string fileName = string.Empty;

			if (MonoHelper.IsRunningOnMono)
			{
				// On Mono the path uses "/" and a lower-cased name. Elsewhere it uses "\" and
				// keeps the original case.
				fileName = string.Format("{0}/Trace {1} {2}.csv",
					Directories.Trace.FullName,
					Directories.ApplicationName.ToLower(),
					now.ToFileName("").ToLower());
			}
			else
			{
				fileName = string.Format("{0}\\Trace {1} {2}.csv",
				 Directories.Trace.FullName,
					 Directories.ApplicationName,
					 now.ToFileName(""));
			}

			AddTraceFile(fileName);
			return fileName;
		}

		/// <summary>
		/// Adds the trace file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		public static void AddTraceFile(string fileName)
		{
			AddTraceFileListener(fileName, true);
		}

		/// <summary>
		/// Removes the trace file listeners.
		/// </summary>
		public static void RemoveTraceFileListeners()
		{
			// Each listener is removed from Trace before it is disposed, so no later
			// Trace.WriteLine reaches a closed writer.
			foreach (var l in s_OwnTraceListeners.Values)
			{
				Trace.Listeners.Remove(l);
				l.Close();
				l.Dispose();
			}
			s_OwnTraceListeners.Clear();

			// The per-ID listeners were never added to Trace.Listeners, so Remove has nothing to
			// find here; only closing them matters.
			foreach (var l in s_DictTraceListenerById.Values)
			{
				Trace.Listeners.Remove(l);
				l.Close();
				l.Dispose();
			}
			s_DictTraceListenerById.Clear();
		}

		/// <summary>
		/// Switches the listener offline.
		/// </summary>
		public static void SwitchListenerOffline()
		{
			foreach (var l in s_OwnTraceListeners.Values)
			{
				Trace.Listeners.Remove(l);
				l.Close();
				l.Dispose();
			}
			s_OwnTraceListeners.Clear();

			foreach (var l in s_DictTraceListenerById.Values)
			{
				Trace.Listeners.Remove(l);
				l.Close();
				l.Dispose();
			}
			s_DictTraceListenerById.Clear();
		}

		/// <summary>
		/// Switches the listener online.
		/// </summary>
		public static void SwitchListenerOnline()
		{
			// The stored file names survive SwitchListenerOffline, so every file opened with
			// AddTraceFile is restored. The per-ID files are not restored; they are recreated
			// fresh on their next write.
			foreach (string fileName in s_OwnTraceListenerFileNames)
			{
				AddTraceFileListener(fileName, false);
			}
		}

		/// <summary>
		/// Flushes this instance.
		/// </summary>
		public static void Flush()
		{
			Trace.Flush();
		}

		/// <summary>
		/// Writes the debug.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exception">The exception.</param>
		public static void WriteDebug(string message, string category = null, string argument = null, Exception exception = null, bool sendAppCenter = false)
		{
			WriteLine(TraceXLevel.Debug, message, category, argument, exception, null, null, sendAppCenter: sendAppCenter);
		}
		/// <summary>
		/// Writes the verbose.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exception">The exception.</param>
		public static void WriteVerbose(string message, string category = null, string argument = null, Exception exception = null, bool sendAppCenter = false)
		{
			WriteLine(TraceXLevel.Verbose, message, category, argument, exception, null, null, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the info.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exception">The exception.</param>
		public static void WriteInfo(string message, string category = null, string argument = null, Exception exception = null, bool sendAppCenter = false)
		{
			WriteLine(TraceXLevel.Informational, message, category, argument, exception, null, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the important.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exception">The exception.</param>
		public static void WriteImportant(string message, string category = null, string argument = null, Exception exception = null, bool sendAppCenter = false)
		{
			WriteLine(TraceXLevel.Important, message, category, argument, exception, null, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the warning.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exception">The exception.</param>
		public static void WriteWarning(string message, string category = null, string argument = null, Exception exception = null, bool sendAppCenter = true)
		{
			WriteLine(TraceXLevel.Warning, message, category, argument, exception, null, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the handled exception.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exception">The exception.</param>
		public static void WriteHandledException(string message, string category = null, string argument = null, Exception exception = null, bool sendAppCenter = true)
		{
			WriteLine(TraceXLevel.HandledException, message, category, argument, exception, null, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the exception.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exception">The exception.</param>
		public static void WriteException(string message, string category = null, string argument = null, Exception exception = null, bool sendAppCenter = true)
		{
			WriteLine(TraceXLevel.Exception, message, category, argument, exception, null, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="id">The id.</param>
		/// <param name="idGroup">The ID group.</param>
        public static void WriteLine(TraceXLevel level, string message, int? id = null, int idGroup = 0, bool sendAppCenter = false)
		{
			WriteLine_Internal(level, message, "", "", null, null, id, idGroup, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="exp">The exp.</param>
        /// <param name="id">The id.</param>
        /// <param name="idGroup">The ID group.</param>
        public static void WriteLine(TraceXLevel level, string message, Exception exp, int? id = null, int idGroup = 0, bool sendAppCenter = false)
		{
			WriteLine_Internal(level, message, "", "", exp, null, id, idGroup, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		public static void WriteLine(TraceXLevel level, string message, string category, int? id = null, int idGroup = 0, bool sendAppCenter = false)
		{
			WriteLine_Internal(level, message, category, "", null, null, id, idGroup, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		public static void WriteLine(TraceXLevel level, string message, string category, string argument, int? id = null, int idGroup = 0, bool sendAppCenter = false)
		{
			WriteLine_Internal(level, message, category, argument, null, null, id, idGroup, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="exp">The exp.</param>
		public static void WriteLine(TraceXLevel level, string message, string category, Exception exp, int? id = null, int idGroup = 0, bool sendAppCenter = false)
		{
			WriteLine_Internal(level, message, category, "", exp, null, id, idGroup, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// nimmt den Category-String aus der Stacktrace
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exp">The exp.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="id">The identifier.</param>
		/// <param name="idGroup">The ID group.</param>
		/// <param name="onlyToIdTrace">if set to <c>true</c> [only to identifier trace].</param>
		public static void WriteLine2(TraceXLevel level,
            TraceCategory category = TraceCategory.GetFromStackTrace,
			string message = "", 
			object argument = null, 
			Exception exp = null,
			string sender = null,
			object id = null,
			int idGroup = 0,
			Enum idGroupEnum = null,
			bool onlyToIdTrace = false,
            string callerMemberName = "",
            string callerSourceFilePath = "",
            int callerSourceLineNumber = 0,
			bool sendAppCenter = false,
			string argumentFormatString = null,
			params object[] argumentValues)
		{
			string argumentString = null;
			if (argument != null)
			{
				argumentString = argument.ToString();
			}
            string categoryString = category.ToString();
            if (category == TraceCategory.GetFromStackTrace)
            {
                categoryString = GetCategoryFromStackTrace(categoryString);
            }
            else if(category == TraceCategory.GetFromCallMemberNameAttribute)
            {
                // This branch is used only when a caller file path was supplied. Otherwise the
                // category stays as the enum name.
                if (!string.IsNullOrWhiteSpace(callerSourceFilePath))
                {
                    var strippedCallerSourceFilePath = string.Empty;
                    try
                    {
                        strippedCallerSourceFilePath = Path.GetFileName(callerSourceFilePath);
                    }
                    catch { }
                    categoryString = string.Format("{1}.{0} ({2})", callerMemberName, strippedCallerSourceFilePath, callerSourceLineNumber);
                }
            }
			if (!string.IsNullOrWhiteSpace(argumentFormatString))
			{
				string formArgString = null;
				try
				{
					formArgString = string.Format(argumentFormatString, argumentValues);
				}
				catch (Exception fex)
				{
					formArgString = fex.Message;
				}
				// The formatted text is appended directly to the argument text, with no separator
				// between them. A format error puts the exception message in its place.
				if (argumentString == null) argumentString = formArgString;
				else argumentString = argumentString + formArgString;
			}

			if (idGroupEnum != null)
			{
				// An enum group overrides any numeric idGroup passed alongside it.
				idGroup = Convert.ToInt32(idGroupEnum);
			}

			WriteLine(level, message, categoryString, argumentString, exp, sender, 
                id, 
                idGroup,
				(onlyToIdTrace == true),
				sendAppCenter);
		}

        public static void WriteLine3(TraceXLevel level,
            TraceCategory category = TraceCategory.GetFromCallMemberNameAttribute,
            string message = "",
            object argument = null,
            Exception exp = null,
            string sender = null,
            object id = null,
            int idGroup = 0,
            Enum idGroupEnum = null,
            bool onlyToIdTrace = false,
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerSourceFilePath = "",
            [CallerLineNumber] int callerSourceLineNumber = 0,
			bool sendAppCenter = false,
			string argumentFormatString = null,
			params object[] argumentValues)
        {
            WriteLine2(level, category,
                message,
                argument,
                exp,
                sender,
                id,
                idGroup,
                idGroupEnum,
                onlyToIdTrace,
				callerMemberName,
				callerSourceFilePath,
				callerSourceLineNumber,
				sendAppCenter,
				argumentFormatString,
				argumentValues);
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        /// <param name="argument">The argument.</param>
        /// <param name="exp">The exp.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="id">The ID.</param>
        /// <param name="idGroup">The ID group.</param>
        /// <param name="onlyToIdTrace">if set to <c>true</c> [only to ID trace].</param>
        public static void WriteLine(TraceXLevel level, string message, string category, object argument, Exception exp, string sender = null, object id = null, int idGroup = 0, bool onlyToIdTrace = false, bool sendAppCenter = false)
		{
			WriteLine_Internal(level, message, category, argument, exp, sender, id, idGroup, onlyToIdTrace, sendAppCenter: sendAppCenter);
		}

		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exp">The exp.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="id">The ID.</param>
		/// <param name="idGroup">The ID group.</param>
		/// <param name="onlyToIdTrace">if set to <c>true</c> [only to ID trace].</param>
		private static void WriteLine_Internal(TraceXLevel level, string message, string category, object argument, Exception exp, string sender = null, object id = null, int idGroup = 0, bool onlyToIdTrace = false, bool sendAppCenter = false)
		{
			string argumentString = string.Empty;
			if (argument != null)
			{
				argumentString = argument.ToString();
			}

			try
			{
				// The sender function is queried only if the sender column will be written. Its
				// failures leave sender null.
				if (OutputSender && (sender == null) && (GetSenderFunc != null))
				{
                    sender = GetSenderFunc.Invoke();
				}
			}
			catch
			{}

			// The category comes from the stack only when the caller gave none and the option is
			// enabled.
			if (UseStackTraceAsCategoryIfNull && string.IsNullOrWhiteSpace(category))
			{
				category = GetCategoryFromStackTrace(callerDepth: 1);
			}

			// The prae functions run in the order they were added, on every write and before any
			// filtering. An exception from one is swallowed so that the rest still run.
			if (CallWriteLinePraeFunctions)
			{
				foreach (TraceXWriteLineDelegate traceXWriteLineDelegate in s_TraceXWriteLineDelegates)
				{
					try
					{
						traceXWriteLineDelegate(level, message, category, argument, exp, sender, id, idGroup, onlyToIdTrace);
					}
					catch { }
				}
			}

			// The CheckDoOutput filter affects only the file and Trace output. Prae functions,
			// mail and telemetry run whatever the trace level.
			if (CheckDoOutput(level))
			{
				WriteTrace(level, message, category, argumentString, exp, sender, id, idGroup, onlyToIdTrace);
			}

			bool sendTriggered = false;
			if (SendTraceEmailAlternativeCondition != null)
			{
				// When a condition delegate is set, it fully replaces both the SmtpSendTraceMails
				// switch and the SmtpLevel check. It also receives the current cycle mail count.
				sendTriggered = SendTraceEmailAlternativeCondition(level, message, category, argument, exp, sender, id, idGroup, onlyToIdTrace, s_SendEmailCycleMailCount);
			}
			else
			{
				sendTriggered = s_SmtpSendTraceMails && CheckDoEmail(level);
			}

			// The process list is gathered only for Exception and HandledException, because
			// enumerating every process is costly.
			bool sendProcesses = (((level == TraceXLevel.Exception)) || ((level == TraceXLevel.HandledException)));
			if (sendTriggered)
			{
				SendTraceEmail(level, message, category, argumentString, exp, "", sendProcesses);
			}

			// Telemetry fires only when asked. Errors go to AppcenterTrackError with the
			// exception, and every call also records an event named after the message. Failures in
			// the callbacks are swallowed.
			if(sendAppCenter)
			{
				try
				{

					Dictionary<string, string> properties = new Dictionary<string, string>
						{
							{ "Level", level.ToString() },
							{  "Category", category },
							{  "Message", message },
							{  "Args", (argument == null ? "": argument.ToString()) }
						};

					if(exp!=null)
					{
						properties.Add("ExceptionMessage", exp.Message);
					}
			
					if (exp!=null && AppcenterTrackError!=null)
					{
						AppcenterTrackError(exp, properties);
					}
			   		
					if(AppcenterTrackEvent!=null)
					{
						AppcenterTrackEvent(message, properties);
					}

				}
				catch
				{

				}

			}
		}

		/// <summary>
		/// Adds the receipients.
		/// </summary>
		/// <param name="mailAddresses">The mail addresses.</param>
		/// <param name="stringAdresses">The string adresses.</param>
		public static void AddReceipients(MailAddressCollection mailAddresses, string[] stringAdresses)
		{
			// MailAddress throws on a malformed entry, which aborts the whole mail. A null array
			// throws as well.
			foreach (string stringAdress in stringAdresses)
			{
				mailAddresses.Add(new MailAddress(stringAdress));
			}
		}

		/// <summary>
		/// Sends the trace email.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exp">The exp.</param>
		/// <param name="subjectText">The subject text.</param>
		/// <param name="sendProcesses">if set to <c>true</c> [send processes].</param>
		public static void SendTraceEmail(TraceXLevel level, string message, string category, string argument, Exception exp, string subjectText = "", bool sendProcesses = false)
		{
			try
			{

                // A mail cycle lasts SendEmailCycleDuration. When it has elapsed, the mail count
                // and the error counter both reset. With the defaults of 4 hours and 25 mails, the
                // 26th mail within 4 hours is dropped until the next cycle starts. Because the
                // start is MinValue, the first call always opens a new cycle.
                if (s_LastSendEmailCycleStart + SendEmailCycleDuration < DateTime.Now)
				{
					s_LastSendEmailCycleStart = DateTime.Now;
					s_SendEmailCycleMailCount = 0;
					s_SmtpSendErrorCounter = 0;
				}

				// A mail is sent only while both budgets remain. Once the error counter reaches
				// SmtpMaxSendErrors, no mail goes out until the next cycle resets it.
				if ((s_SendEmailCycleMailCount < SendEmailCycleMaximumMails) &&
					(s_SmtpSendErrorCounter < s_SmtpMaxSendErrors))
				{
					// The count is increased before building the mail, so a mail that throws while
					// being built still uses up part of the cycle's budget.
					s_SendEmailCycleMailCount++;

					WriteTrace(TraceXLevel.Informational, "Start Mailsending", "TraceX", string.Empty, null);

					//Senden
					MailMessage msg = new MailMessage();
					if (level == TraceXLevel.Exception) msg.Priority = MailPriority.High;
					msg.From = new MailAddress(s_SmtpFrom);
					if (level == TraceXLevel.Exception)
						AddReceipients(msg.To, s_SmtpReceipientsException);
					else if (level == TraceXLevel.Warning)
						AddReceipients(msg.To, s_SmtpReceipientsWarning);
					else
						AddReceipients(msg.To, s_SmtpReceipientsInfo);
					// The subject gets the application name as {0}, the level as {1} and
					// subjectText as {2}. A custom SmtpSubject with an index above 2 throws a
					// FormatException, which counts as a send error.
					msg.Subject = string.Format(s_SmtpSubject, s_ApplicationName, level, subjectText);

                    
					string assemblyInfoSendTraceEmail = ApplicationVersionString;
                    if(!string.IsNullOrEmpty(CommonVersionString))
                    {
                        assemblyInfoSendTraceEmail = assemblyInfoSendTraceEmail + "<br /> " + Environment.NewLine + CommonVersionString;
                    }
                    if (!string.IsNullOrEmpty(TalentClientVersionString))
					{
						assemblyInfoSendTraceEmail = assemblyInfoSendTraceEmail + "<br /> " + Environment.NewLine + TalentClientVersionString;
					}

					string networkInfos = string.Empty;
					networkInfos = networkInfos + s_NetworkClientName + ", ";
					networkInfos = networkInfos + s_NetworkDnsName + "<br />";
					networkInfos = networkInfos + s_NetworkIp + "<br />";
					networkInfos = networkInfos + s_NetworkMac + "<br />";

					// Environment.TickCount is the milliseconds since the system started. It is a
					// 32-bit int, so it wraps after about 24.9 days.
					TimeSpan ts = TimeSpan.FromMilliseconds(Environment.TickCount);

					string directories = string.Empty;
					directories = directories + "<a href=\"file:///" + s_NetworkProgramDir + "\">" + s_NetworkProgramDir + "</a><br />";
					directories = directories + "<a href=\"file:///" + s_NetworkTraceDir + "\">" + s_NetworkTraceDir + "</a><br />";
					directories = directories + "<a href=\"file:///" + s_NetworkDataDir + "\">" + s_NetworkDataDir + "</a><br />";

					string processString = "-";
					if (sendProcesses)
					{
						processString = GetProcesses();
					}

					// Plain string replacement is used, so "{1}" never matches inside "{10}" or
					// "{1a}". Each placeholder is filled independently.
					string bodyString = Pelranix.Components.Extensions.Properties.Resources.TraceSmtpHtmlBody;
                    bodyString = bodyString.Replace("{0}", ApplicationName);
					bodyString = bodyString.Replace("{1a}", "Adressen");
					bodyString = bodyString.Replace("{1}", networkInfos);

					bodyString = bodyString.Replace("{2a}", "TraceLevel");
					bodyString = bodyString.Replace("{2}", level.ToString());

					bodyString = bodyString.Replace("{3a}", "Kategorie");
					bodyString = bodyString.Replace("{3}", category);

					bodyString = bodyString.Replace("{4a}", "Nachricht");
					bodyString = bodyString.Replace("{4}", NormalizeHtmlBody(message));

					bodyString = bodyString.Replace("{5a}", "Argument");
					bodyString = bodyString.Replace("{5}", NormalizeHtmlBody(argument));

					bodyString = bodyString.Replace("{6a}", "Ausnahme");
					bodyString = bodyString.Replace("{6}", (exp != null) ? NormalizeHtmlBody(exp.ToString()) : string.Empty);

					bodyString = bodyString.Replace("{7a}", "HResult");
					bodyString = bodyString.Replace("{7}", (exp != null) ? exp.HResult.ToString() : string.Empty);

					bodyString = bodyString.Replace("{8a}", "Datum");
					bodyString = bodyString.Replace("{8}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fff"));

					bodyString = bodyString.Replace("{9a}", "Assembly");
					bodyString = bodyString.Replace("{9}", assemblyInfoSendTraceEmail);

					bodyString = bodyString.Replace("{10a}", "Exponatstart vor");
					bodyString = bodyString.Replace("{10}", ts.ToString());

					bodyString = bodyString.Replace("{11a}", "Systemstart vor");
					bodyString = bodyString.Replace("{11}", SystemUptimeString);

					bodyString = bodyString.Replace("{12a}", "Verzeichnisse");
					bodyString = bodyString.Replace("{12}", directories);

					bodyString = bodyString.Replace("{13}", processString);
					bodyString = bodyString.Replace("{13a}", "Prozesse");

					// After the known placeholders are filled, any "{n}" and "{na}" left for 13 to
					// 23 are blanked so the template does not show raw braces. Index 13 has
					// already been replaced above, so only 14 to 23 can still match.
					for (int i = 13; i <= 23; i++)
					{
						bodyString = bodyString.Replace("{" + i.ToString() + "a}", string.Empty);
						bodyString = bodyString.Replace("{" + i.ToString() + "}", string.Empty);
					}

					AlternateView alternateViewHtmlBody = AlternateView.CreateAlternateViewFromString(bodyString, Encoding.UTF8, "text/html");
					msg.AlternateViews.Add(alternateViewHtmlBody);

					SmtpClient smtpClient = new SmtpClient(s_SmtpServer);
					smtpClient.SendCompleted += TraceMailClient_SendCompleted;
					// Default credentials take precedence. Explicit credentials are used only when
					// both the user and the password are non-empty; otherwise no credentials are
					// set.
					if ((s_SmtpUseDefaultCredentials != null) && (s_SmtpUseDefaultCredentials == true))
					{
						smtpClient.UseDefaultCredentials = true;
					}
					else if ((!String.IsNullOrEmpty(s_SmtpAuthPassword)) && (!String.IsNullOrEmpty(s_SmtpAuthUser)))
					{
						smtpClient.Credentials = new NetworkCredential(s_SmtpAuthUser, s_SmtpAuthPassword);
					}
					// The message itself is passed as the user token. Delivery errors do not reach
					// the catch below; they arrive in TraceMailClient_SendCompleted.
					smtpClient.SendAsync(msg, msg);
				}
			}
			catch (Exception ex)
			{
				// This counts errors thrown while the mail is being built or SendAsync is being
				// started. Examples are an invalid address in AddReceipients or a bad subject
				// format.
				s_SmtpSendErrorCounter++;
				string extext = ex.Message;
				if (ex.InnerException != null)
				{
					extext = extext + " | Inner: " + ex.InnerException.Message;
				}

				WriteTrace(TraceXLevel.Informational, "SendTraceMail Exception nach SendAsync.", "TraceX", string.Format("Versuch: {0}, Msg: {1}", s_SmtpSendErrorCounter, extext), null);

				if (s_SmtpSendErrorCounter == s_SmtpMaxSendErrors)
				{
					WriteTrace(TraceXLevel.Important, "Mailversand deaktiviert (m_SmtpSendErrorCounter>=m_SmtpMaxSendErrors)", "TraceX", string.Empty, ex);
				}
			}
		}

		/// <summary>
		/// Normalizes the HTML body.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns></returns>
		private static string NormalizeHtmlBody(string message)
		{
			// The "&" is escaped first, so the "&" inside the new "&lt;" and "&gt;" entities is
			// not escaped a second time.
			return message.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}

        private static string GetCategoryFromStackTrace(string categoryString = "", int callerDepth = 0)
		{
			var stackTrace = new StackTrace(1, false);
			// StackTrace(1) already skips this method, and the index skips further wrapper frames
			// above it. The method that gets named depends on how many TraceX layers sit between
			// the caller and here. Adding or removing a wrapper method, or passing a different
			// callerDepth, shifts which method becomes the category.
			var stackFrame = stackTrace.GetFrame(callerDepth + 2);
            if (stackFrame != null)
            {
                var methodReflection = stackFrame.GetMethod();
                if (methodReflection != null) categoryString = string.Format("{1}.{0}", methodReflection.Name, methodReflection.ReflectedType.Name);
            }

            return categoryString;
		}

		/// <summary>
		/// Gets the processes.
		/// </summary>
		/// <returns></returns>
		private static string GetProcesses()
		{
			string result = string.Empty;
			try
			{
				Process[] processes = Process.GetProcesses().OrderBy(process => process.ProcessName).ToArray();
				foreach (Process process in processes)
				{
					string proString = string.Empty;
					try
					{
						proString = process.ProcessName;
						proString = proString + "(" + process.MainWindowTitle + ", " + process.Id.ToString("ID 0") + ", ";
						// Private memory is divided by 1000, not 1024, before the KB label is
						// added.
						proString = proString + (process.PrivateMemorySize64 / 1000).ToString("0 KB") + ", ";
						proString = proString + process.StartTime.ToString() + ", " + process.TotalProcessorTime.ToString();
					}
					catch (Exception exception)
					{
						// The access error is recorded only when nothing was read at all. Partial
						// data is kept as it is.
						if (proString == string.Empty) proString = proString + "Zugriffsfehler - " + exception.Message;
					}

					proString = proString + ")" + "<br />";
					result = result + proString;
					process.Dispose();
				}
			}
			catch (Exception ex)
			{
				result = result + ex.ToString();
			}

			return result;
		}

		/// <summary>
		/// Handles the SendCompleted event of the TraceMailClient control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="AsyncCompletedEventArgs"/> instance containing the event data.</param>
		private static void TraceMailClient_SendCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// The send has ended either way: the message (the user token) and the client are done.
			(e.UserState as MailMessage)?.Dispose();
			(sender as SmtpClient)?.Dispose();
			if (e.Error != null)
			{
				s_SmtpSendErrorCounter++;
				string extext = e.Error.Message;
				if (e.Error.InnerException != null)
				{
					extext = extext + " | Inner: " + e.Error.InnerException.Message;
				}

				WriteTrace(TraceXLevel.Informational, "SendTraceMail Exception nach TraceMailClient_SendCompleted", "TraceX", string.Format("Versuch: {0}, Msg: {1}", s_SmtpSendErrorCounter, extext), null);

				if (s_SmtpSendErrorCounter >= s_SmtpMaxSendErrors)
				{
					WriteTrace(TraceXLevel.Important, "Mailversand deaktiviert (m_SmtpSendErrorCounter>=m_SmtpMaxSendErrors)", "TraceX", string.Empty, e.Error);
				}
			}
			else
			{
				if (e.Cancelled == false)
				{
					// Only a completed, non-cancelled send resets the error counter, so a single
					// success allows sending again within the same cycle.
					s_SmtpSendErrorCounter = 0;
				}
			}
		}

		public static int? CategoryOutput_PadRight { get; set; }

		/// <summary>
		/// Writes the trace.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		/// <param name="argument">The argument.</param>
		/// <param name="exp">The exp.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="id">The identifier.</param>
		/// <param name="idGroup">The ID group.</param>
		/// <param name="onlyToIdTrace">if set to <c>true</c> [only to identifier trace].</param>
		/// <returns></returns>
		private static StringBuilder WriteTrace(TraceXLevel level, string message, string category, string argument, Exception exp, string sender = "", object id = null, int idGroup = 0, bool onlyToIdTrace = false)
		{
			StringBuilder sb = new StringBuilder();

			// The time stamp uses a comma before the milliseconds, because the semicolon is the
			// separator.
			sb.Append(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss,fff"));
			sb.Append(s_SeperatorChar);//1

			// The level is padded to 16 characters so the columns line up in plain-text viewers.
			sb.Append(level.ToString().PadRight(16));
			sb.Append(s_SeperatorChar);//2

            if (category != null && category != string.Empty)
            {
                if (CategoryOutput_PadRight.HasValue)
                {
                    category = category.PadRight(CategoryOutput_PadRight.Value);
                }
                sb.Append(category);
            }
			sb.Append(s_SeperatorChar);//3

            if (message != null && message != string.Empty)
            {
                NormalizeAndAppend(sb, message);
            }
            
			sb.Append(s_SeperatorChar);//4
            if (argument != null && argument != string.Empty)
			{
                NormalizeAndAppend(sb, argument);
			}
			
			sb.Append(s_SeperatorChar);//5
            if (exp != null)
            {
                NormalizeAndAppend(sb, exp.ToString());
                // The HResult is appended directly after the exception text, with no separator
                // between them.
                NormalizeAndAppend(sb, exp.HResult.ToString());

                if (exp.InnerException != null)
                {
                    NormalizeAndAppend(sb, " <Inner: " + exp.InnerException.HResult.ToString() + " " + exp.InnerException.Message + ">");
                }

                if(exp is PelranixException)
                {
                    var pelranixExp = (PelranixException)exp;
                    if (!string.IsNullOrWhiteSpace(pelranixExp.CodeLine))
                    {
                        // A non-empty CodeLine adds one extra separator, so lines from such
                        // exceptions have one more column than others.
                        sb.Append(s_SeperatorChar);
                        NormalizeAndAppend(sb, pelranixExp.CodeLine);
                    }
                }
                
                // This closing separator is written only when an exception is present, so
                // exception lines carry one column more than lines without one.
                sb.Append(s_SeperatorChar);//6
                if (!string.IsNullOrEmpty(exp.StackTrace))
                {
                    NormalizeAndAppend(sb, exp.StackTrace);
                }
            }
			
			sb.Append(s_SeperatorChar);//7
			// A full environment stack trace is added when forced, or when the level reaches
			// StackTraceLevel, which is Warning by default.
			if (s_WriteStackTrace || (level >= s_StackTraceLevel))
			{
				NormalizeAndAppend(sb, Environment.StackTrace);
			}
			
			sb.Append(s_SeperatorChar);//8
			// The sender column and its separator are added only when OutputSender is true.
			// Readers of the file must expect the column count to depend on that setting.
			if (OutputSender)
			{
				if (!string.IsNullOrWhiteSpace(sender))
				{
					sb.Append(sender);
				}

				sb.Append(s_SeperatorChar);
			}

			// With onlyToIdTrace set, the line goes only to the per-ID file and skips every Trace
			// listener.
			if (!onlyToIdTrace)
			{
				Trace.WriteLine(sb.ToString());
			}

			if (id != null)
			{
				WriteTraceById(id, idGroup, sb);
			}

			return sb;
		}

		/// <summary>
		/// Writes the trace by id.
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <param name="idGroup">The ID group.</param>
		/// <param name="traceText">The trace text.</param>
		private static void WriteTraceById(object id, int idGroup, StringBuilder traceText)
		{
			try
			{
				// This is a double-checked creation. The lock-free ContainsKey keeps the common
				// path cheap, and the second check inside the lock stops two threads from opening
				// the same per-ID file.
				if (!s_DictTraceListenerById.ContainsKey(new Tuple<object, int>(id, idGroup)))
				{
					lock (s_DictTraceListenerById)
					{
						if (!s_DictTraceListenerById.ContainsKey(new Tuple<object, int>(id, idGroup)))
						{
							DateTime now = DateTime.Now;

							var folderNameIdGroup = string.Format("ID Group {0}", idGroup);
							if (s_DictFolderNamesForDifferentIdGroups.ContainsKey(idGroup))
							{
								folderNameIdGroup += " - " + s_DictFolderNamesForDifferentIdGroups[idGroup];
							}

							// The path uses the separator of the OS it runs on.
							// The layout is base\By ID\ID Group n[ - name]\ID x\Trace app IDx
							// time.csv. Directory_TraceById_BaseFolder overrides the trace
							// directory when it is set.
							string fileName = string.Format("{0}{5}By ID{5}{4}{5}ID {3}{5}Trace {1} ID{3} {2}.csv",
								(Directory_TraceById_BaseFolder ?? Directories.Trace.FullName),
								Directories.ApplicationName,
								now.ToFileName(""),
                                id,
								folderNameIdGroup,
								Path.DirectorySeparatorChar);

							string dir = Path.GetDirectoryName(fileName);
							if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

							// append is false, so each new listener for a key starts a fresh file.
							// AutoFlush plus the explicit Flush below means every line reaches the
							// disk at once.
							var traceFile = new StreamWriter(fileName, false, System.Text.Encoding.Default);
							traceFile.AutoFlush = true;

							TextWriterTraceListener traceFileListener = new TextWriterTraceListener(traceFile);

							// If TryAdd loses, the new listener is closed so its file handle does
							// not stay open. The header is written only after the key exists.
							// WriteSystemDatas writes back to this same ID, and with the key
							// present those calls go straight to the write branch instead of
							// creating another file.
							if (!s_DictTraceListenerById.TryAdd(new Tuple<object, int>(id, idGroup), traceFileListener))
							{
								traceFileListener.Close();
							}
							else
							{
                                WriteSystemDatas(TraceXLevel.Important, id, idGroup, true);
							}
						}
					}
				}

				if (s_DictTraceListenerById.ContainsKey(new Tuple<object, int>(id, idGroup)))
				{
					var listener = s_DictTraceListenerById[new Tuple<object, int>(id, idGroup)];
					if (listener != null)
					{
						listener.WriteLine(traceText.ToString());
						listener.Flush();
					}
				}

			}
			catch (Exception ex)
			{
				WriteLine2(TraceXLevel.HandledException,
                    TraceCategory.TraceX,
					message: "HandledException by WriteTraceById",
                    argument: id,
					exp: ex);
			}
		}

		/// <summary>
		/// Appends escaped text.
		/// </summary>
		/// <param name="sb">The sb.</param>
		/// <param name="text">The text.</param>
		private static void NormalizeAndAppend(StringBuilder sb, string text)
		{
			// Semicolons are replaced before the configured separator, so text can never add a
			// column. Newlines become "__", which keeps one record per physical line. For example,
			// "a;b\r\nc" on Windows becomes "a,b__c".
			sb.Append(text.Replace(Environment.NewLine, "__").Replace(';', ',').Replace(s_SeperatorChar, ','));
		}

		/// <summary>
		/// Writes the trace header.
		/// </summary>
		public static void WriteTraceHeader()
		{
			Trace.WriteLine("Date" + s_SeperatorChar.ToString()
				+ "Level" + s_SeperatorChar.ToString()
				+ "Category" + s_SeperatorChar.ToString()
				+ "Message" + s_SeperatorChar.ToString()
				+ "Argument" + s_SeperatorChar.ToString()
				+ "Exception" + s_SeperatorChar.ToString()
				+ "StackTrace"
				);
		}

		/// <summary>
		/// Writes the seperator.
		/// </summary>
		/// <param name="level">The level.</param>
		public static void WriteSeperator(TraceXLevel level)
		{
			if (CheckDoOutput(level))
			{
				Trace.WriteLine(
						DateTime.Now.ToString()
				 + s_SeperatorChar.ToString() + "******"
				 + s_SeperatorChar.ToString() + "******"
				 + s_SeperatorChar.ToString() + "******"
				 + s_SeperatorChar.ToString() + "******"
				 + s_SeperatorChar.ToString() + "******"
				 );
			}
		}
		/// <summary>
		/// Writes the seperator.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="headline">The headline.</param>
		public static void WriteSeperator(TraceXLevel level, string headline)
		{
			if (CheckDoOutput(level))
			{
				Trace.WriteLine(
					 DateTime.Now.ToString()
					  + s_SeperatorChar.ToString() + "** "
					  + headline
					  + " **"
					  );
			}
		}

		/// <summary>
		/// Writes the system datas.
		/// </summary>
		/// <param name="traceXLevel">The trace x level.</param>
        /// <param name="id">The id.</param>
        /// <param name="idGroup">The ID group.</param>
        /// <param name="onlyToIdTrace">if set to <c>true</c> [only to ID trace].</param>
        public static void WriteSystemDatas(TraceXLevel traceXLevel, object id = null, int idGroup = 0, bool onlyToIdTrace = false)
		{
			// The labels are padded to 24 characters so the values line up in the file.
			int labelWidth = 24;

			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "ApplicationVersionString".PadRight(labelWidth), argument: ApplicationVersionString,
				id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);

			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "CommonVersionString".PadRight(labelWidth), argument: CommonVersionString,
				id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);

			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "PC Name".PadRight(labelWidth), argument: NetworkClientName + ", " + NetworkDnsName,
				id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);
			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "IP".PadRight(labelWidth), argument: NetworkIp,
				id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);
			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "MAC".PadRight(labelWidth), argument: NetworkMac,
			id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);
			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "Systemstart vor".PadRight(labelWidth), argument: SystemUptimeString,
			id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);
			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "NetworkProgramDir".PadRight(labelWidth), argument: NetworkProgramDir,
			id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);
			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "NetworkTraceDir".PadRight(labelWidth), argument: NetworkTraceDir,
			id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);
			WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "NetworkDataDir".PadRight(labelWidth), argument: NetworkDataDir,
			id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);

			// This line is added only for per-ID files, to name the ID the file belongs to.
			if (id != null)
			{
				WriteLine2(TraceXLevel.Important, TraceCategory.TraceX, message: "ID for this TraceFile".PadRight(labelWidth), argument: id.ToString(),
				id: id, idGroup: idGroup, onlyToIdTrace: onlyToIdTrace);
			}
		}

        /// <summary>
        /// Sets the name of the folder for different id groups.
        /// </summary>
        /// <param name="idGroup">The id group.</param>
        /// <param name="name">The name.</param>
        public static void SetFolderNameForDifferentIdGroups(Enum idGroup, string name)
		{
			// The enum is converted to its numeric value, so it shares keys with the int overload.
			// A name set here only affects per-ID files created afterwards.
			s_DictFolderNamesForDifferentIdGroups[Convert.ToInt32(idGroup)] = name;
		}

        /// <summary>
        /// Sets the name of the folder for different id groups.
        /// </summary>
        /// <param name="idGroup">The id group.</param>
        /// <param name="name">The name.</param>
        public static void SetFolderNameForDifferentIdGroups(int idGroup, string name)
		{
			s_DictFolderNamesForDifferentIdGroups[idGroup] = name;
		}

		/// <summary>
		/// Adds the trace file listener.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="createNew">if set to <c>true</c> [create new].</param>
		private static void AddTraceFileListener(string fileName, bool createNew)
		{
			if (!s_OwnTraceListeners.ContainsKey(fileName))
			{
				// Files created fresh truncate any existing file. When a file is reopened after
				// going offline, createNew is false, so the stream appends instead.
				var traceFile = new StreamWriter(fileName, !createNew, System.Text.Encoding.Default);
				traceFile.AutoFlush = true;
				TextWriterTraceListener traceFileListener = new TextWriterTraceListener(traceFile);
				Trace.Listeners.Add(traceFileListener);
				s_OwnTraceListeners.Add(fileName, traceFileListener);

				// Only first creation records the name, so reopening in SwitchListenerOnline does
				// not duplicate entries in the list.
				if (createNew) s_OwnTraceListenerFileNames.Add(fileName);
			}
		}

		/// <summary>
		/// Checks the do output.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <returns></returns>
		private static bool CheckDoOutput(TraceXLevel level)
		{
			// HandledException and every level ordered above it are always written, even when they
			// are below TraceLevel. The one exception is TraceLevel None, which silences
			// everything. Lower levels pass only when they reach TraceLevel.
			return ((level >= s_TraceLevel) || ((s_TraceLevel != TraceXLevel.None) && (level >= TraceXLevel.HandledException)));
		}

		/// <summary>
		/// Checks the do email.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <returns></returns>
		public static bool CheckDoEmail(TraceXLevel level)
		{
			return (level >= s_SmtpLevel);
		}
		#endregion
		#region private
		#endregion
		#region Constructor/destructor
		#endregion
	}
  

}
