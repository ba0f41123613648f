using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Settings
{
	/// <summary>
	/// Die wichtigsten Ordner werden hier in static-Variablen verwaltet.
	/// </summary>
	public class Directories
	{
		/// <summary>
		/// Wenn man das "TraceFolder" setzen will (und in Folge logging aktiviert ist)
		/// dann muss die property-Set diesen Wert auf true setzen.
		/// </summary>
		public static bool NeverResetTraceFolder { get; set; }
		/// <summary>
		/// Wenn man das "LocalApplicationFolder" setzen will (und in Folge logging aktiviert ist)
		/// dann muss die property-Set diesen Wert auf true setzen.
		/// </summary>
		public static bool NeverResetLocalApplicationFolder { get; set; }



		/// <summary>
		/// Wo liegt die Anwendung?
		/// Also in bin (typische VS-Startum gebung)?
		/// Das ist nur für Windows-Anwendungen gedact!
		/// </summary>
		public static string ApplicationProgramDirectory
		{
			get
			{
				// Lazily cached for the process lifetime; it is never reset, not even by
				// ResetDirectories.
				if (s_ApplicationProgramDirectory == null)
				{
					s_ApplicationProgramDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
				}
				return s_ApplicationProgramDirectory;
			}
		}


		/// <summary>
		/// Unterverzeichnis für Anwendung.
		/// Wird für die Ordnerstrukturen von Daten, Log und Temp benötigt
		/// </summary>
		public static string SubDirectory
		{
			get { return s_SubDirectory; }
			set
			{
				// Null is ignored, but an empty string is accepted and clears the sub folder from
				// the path.
				if (value != s_SubDirectory)
				{
					if (value != null)
					{
						s_SubDirectory = value;
						ResetDirectories();
					}
				}
			}
		}

		/// <summary>
		/// Unterverzeichnis für die Firmendaten.
		/// </summary>
		public static string CompanyName
		{
			get { return s_CompanyName; }
			set
			{
				// Null is ignored; any change drops all cached folders so they are rebuilt under
				// the new company name.
				if (value != s_CompanyName)
				{
					if (value != null)
					{
						s_CompanyName = value;
						ResetDirectories();
					}
				}
			}
		}

		/// <summary>
		/// Unterverzeichnis für Anwendung.
		/// Wird für die Ordnerstrukturen von Daten, Log und Temp benötigt
		/// </summary>
		public static string ApplicationName
		{
			get { return s_ApplicationName; }
			set
			{
				if (value != s_ApplicationName)
				{
					// Blank names are rejected here, unlike SubDirectory and CompanyName, because
					// the name is also passed on to TraceX.
					if (!string.IsNullOrWhiteSpace(value))
					{
						s_ApplicationName = value;
						ResetDirectories();
						TraceX.ApplicationName = value;
					}
				}
			}
		}



		/// <summary>
		/// Gibt die Anwendungsdaten vom lokalen Benutzer zurück.
		/// </summary>
		public static DirectoryInfo LocalApplicationData
		{
			get
			{
				// A cached folder that was deleted on disk is created again on the next access
				// instead of being returned stale.
				if (s_LocalApplicationData == null || !s_LocalApplicationData.Exists)
				{
					// A rooted SubDirectory (with a drive or a leading separator) is taken as an
					// absolute root, and CompanyName is skipped. For example "D:\Apps" gives
					// D:\Apps\<ApplicationName>.
					if (Path.IsPathRooted(s_SubDirectory))
					{
						s_LocalApplicationData = Directory.CreateDirectory(Path.Combine(s_SubDirectory, s_ApplicationName));
						return s_LocalApplicationData;
					}
					s_LocalApplicationData = Directory.CreateDirectory(
							Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
										, s_CompanyName, s_SubDirectory, s_ApplicationName));
				}
				return s_LocalApplicationData;
			}
		}
		
		/// <summary>
		/// Gibt den TempOrdner vom lokalen Benutzer zurück.
		/// </summary>
		public static DirectoryInfo Temp
		{
			get
			{
				// Temp, Trace and Data all hang off LocalApplicationData, so reading them can
				// create the whole folder chain.
				if (s_Temp == null || !s_Temp.Exists)
				{
					s_Temp = LocalApplicationData.CreateSubdirectory("temp");
				}
				return s_Temp;
			}
		}

		/// <summary>
		/// Gibt den Tracing-Ordner für die anzuwendende Anpassung im Installer zurück.
		/// </summary>
		public static DirectoryInfo Trace
		{
			get
			{
				if (s_Trace == null || !s_Trace.Exists)
				{
					s_Trace = LocalApplicationData.CreateSubdirectory("Log");
				}
				return s_Trace;
			}
		}

		/// <summary>
		/// Gibt den Datenordner für die anzuwendende Anpassung im Installer zurück.
		/// </summary>
		public static DirectoryInfo Data
		{
			get
			{
				if (s_Data == null || !s_Data.Exists)
				{
					s_Data = LocalApplicationData.CreateSubdirectory("Data");
				}
				return s_Data;
			}
		}


		/// <summary>
		/// Bei Änderung vom Unterverzeichnis oder der Anwendung, wird die
		/// Verzeichnisstruktur zurückgesetzt.
		/// </summary>
		private static void ResetDirectories()
		{
			// The Never* flags keep folders set through SetTraceFolder or
			// SetLocalApplicationFolder from being dropped when a name changes.
			if (!NeverResetLocalApplicationFolder) { s_LocalApplicationData = null; }
			s_Data = null;
			if (!NeverResetTraceFolder) { s_Trace = null; }
			s_Temp = null;
		}

		/// <summary>
		/// Gibt einen Pfad innerhalb des Programmverzeichnisses zurück.
		/// </summary>
		/// <param name="subPath">Der Unterpfad des Programmverzeichnisses.</param>
		/// <returns>Der zusammengesetzte Pfad.</returns>
		public static string GetPathInApplicationProgramDirectory(string subPath)
		{
			return Path.Combine(Directories.ApplicationProgramDirectory, subPath);
		}

		/// <summary>
		/// Gibt einen Pfad innerhalb des Datenverzeichnisses zurück.
		/// </summary>
		/// <param name="subPath">Der Unterpfad des Datenverzeichnisses.</param>
		/// <returns>Der zusammengesetzte Pfad.</returns>
		public static string GetPathInDataDirectory(string subPath)
		{
			return Path.Combine(Directories.Data.FullName, subPath);
		}

		/// <summary>
		/// Man kann einen individuellen Trace-Folder angeben:
		/// </summary>
		public static void SetTraceFolder(string tracePath)
		{
			// The folder is not created here; when the getter finds it missing, it replaces it
			// with LocalApplicationData\Log.
			s_Trace = new DirectoryInfo(tracePath);
		}

		/// <summary>
		/// Man kann individuellen LocalApplicationDataFolder also beispielsweise einen
		/// Netzwerkpfad angeben:
		/// </summary>
		public static void SetLocalApplicationFolder(string path)
		{
			// The folder is not created here; if it does not exist, the getter replaces it with
			// the default path.
			s_LocalApplicationData = new DirectoryInfo(path);
		}



		// member for "Verzeichnisstruktur":
		private static string s_ApplicationProgramDirectory = null;
		private static string s_SubDirectory = string.Empty;
		private static string s_CompanyName = "Fabrikam";
		private static string s_ApplicationName = string.Empty;
		private static DirectoryInfo s_LocalApplicationData = null;
		private static DirectoryInfo s_Temp = null;
		private static DirectoryInfo s_Trace = null;
		private static DirectoryInfo s_Data = null;

	}
}
