using System;
using System.Diagnostics;
using System.IO;

using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Settings
{
    /// <summary>
    /// Zentrale Komponente für die Verzeichnis. Es wird stets vorausgesetzt, dass
    /// die Lese- und Schreibrechte in den entsprechenden Bereichen vorhanden sind.
    /// </summary>
    public class Directories
    {
        #region Directory-Infos/Definitionen

        /// <summary>
        /// Aktuelles Programmverzeichnis
        /// </summary>
        private static string s_ApplicationProgramDirectory = null;
        /// <summary>
        /// Gibt das Verzeichnis des Programmverzeichnisses zurück
        /// </summary>
        public static string ApplicationProgramDirectory
        {
            get
            {
                if (s_ApplicationProgramDirectory == null)
                {
                    // This is resolved once from the main module of the running process and
                    // cached. Name changes never reset it.
                    s_ApplicationProgramDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                }
                return s_ApplicationProgramDirectory;
            }
        }

        /// <summary>
        /// Stellt auf welchem Unterverzeichnis im allgemeinen Verzeichnis
        /// Dinge stattfinden sollen ("Logo GmbH" wäre ein Beispiel)
        /// </summary>
        private static string s_SubDirectory = string.Empty;
        /// <summary>
        /// Das Unterverzeichnis welches normalerweise für den Rechtegeber
        /// der Software steht
        /// </summary>
        public static string SubDirectory
        {
            set
            {
                if (value != s_SubDirectory)
                {
                    // Assigning null is ignored and the old value is kept. An equal value triggers
                    // no reset.
                    if (value != null)
                    {
                        s_SubDirectory = value;
                        // DAs Unterverzeichnis hat sich geändert, auswikrung auf Log und Local-Verzeichnis
                        ResetDirectories();
                    }
                }
            }
            get { return s_SubDirectory; }
        }
        /// <summary>
        /// Stelle ein ob in LocalApplicationData der AppName-Ordner neu gesetzt werden soll
        /// </summary>
        public static bool NeverResetLocalApplicationFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Stelle ein ob das Trace-Verzeichnis bei einer Änderung der Namen
        /// neu ermittelt werden soll
        /// </summary>
        public static bool NeverResetTraceFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Name der Firma welche die Lizenz besitzt
        /// </summary>
        private static string s_CompanyName = "bravelio";

        /// <summary>
        /// Name der Firma für welche die Software geschrieben wird.
        /// </summary>
        public static string CompanyName
        {
            set
            {
                if (value != s_CompanyName)
                {
                    // Null is ignored, so the company segment cannot be removed by setting null.
                    // An empty string is accepted and then drops out in Path.Combine.
                    if (value != null)
                    {
                        s_CompanyName = value;
                        // Firma wurde geändert, daher auch Auswirkung auf Log und Local-Verzeichnis
                        ResetDirectories();
                    }
                }
            }
            get { return s_CompanyName; }
        }
        private static string s_ApplicationName = string.Empty;
        /// <summary>
        /// Name der Software (Unterverzeichnis im generellen Verzeichnis)
        /// </summary>
        public static string ApplicationName
        {
            set
            {
                if (value != s_ApplicationName)
                {
                    // Null, empty or whitespace-only names are ignored. Only an accepted name is
                    // passed on to TraceX, after the cached folders have been cleared.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        s_ApplicationName = value;
                        // Programmname wurde geändert, daher auch Auswirkung auf Log und Local-Verzeichnis
                        ResetDirectories();
                        // Ebenfalls soll das Debug-Verzeichnis mit dem Programmnamen angepasst werden
                        TraceX.ApplicationName = value;
                    }
                }
            }
            get { return s_ApplicationName; }
        }
        /// <summary>
        /// Das aktuell eingestellte Verzeichnis für interne Anwendungsdaten, dh Daten
        /// die normalerweise beim Programmstart gleich bleiben.
        /// </summary>
        private static DirectoryInfo s_LocalApplicationData = null;
        /// <summary>
        /// Gibt das lokale Programmdatenverzeichnis zurück bzw erstellt dieses
        /// </summary>
        public static DirectoryInfo LocalApplicationData
        {
            get
            {
                // The cached folder is rebuilt from the current names when it is null or no longer
                // exists. This is also how a path set through SetLocalApplicationFolder that does
                // not exist gets replaced.
                if ((s_LocalApplicationData == null) || (!s_LocalApplicationData.Exists))
                {
                    // A rooted subdirectory (with a drive or starting with the directory
                    // separator) counts as a full path of its own. The company name is then left
                    // out, giving SubDirectory/ApplicationName. A nested relative one such as
                    // "Logo GmbH/Daten" stays below LocalApplicationData.
                    if (Path.IsPathRooted(s_SubDirectory))
                    {
                        // Es sieht so aus, als würde hier bereits ein Datenpfad benutzt, Ehre wem Ehre gebührt!
                        s_LocalApplicationData = Directory.CreateDirectory(Path.Combine(s_SubDirectory, s_ApplicationName));
                    }
                    else
                    {
                        // Path.Combine skips empty segments. With SubDirectory "Logo GmbH" and
                        // ApplicationName "App", this gives LocalApplicationData/bravelio/Logo
                        // GmbH/App. With both left empty, it gives LocalApplicationData/bravelio.
                        // CreateDirectory also returns a folder that already exists.
                        s_LocalApplicationData = Directory.CreateDirectory(Path.Combine(Environment
                          .GetFolderPath(Environment.SpecialFolder.LocalApplicationData), s_CompanyName, s_SubDirectory, s_ApplicationName));
                    }
                }
                return s_LocalApplicationData;
            }
        }
        /// <summary>
        /// Aktueller Temp-Ordner, bzw wird auch von den Temp-Methoden mit benutzt
        /// </summary>
        private static DirectoryInfo s_Temp = null;
        /// <summary>
        /// Gibt das temp-Verzeichnis zurück. Hierhin können Dateien geschrieben
        /// werden welche relativ temporär sind. Eine automatische Löschung des Verzeichnisses
        /// findet nicht statt.
        /// </summary>
        public static DirectoryInfo Temp
        {
            get
            {
                if ((s_Temp == null) || (!s_Temp.Exists))
                {
                    // Reading LocalApplicationData first may recreate the root, so the subfolder
                    // is always placed under the current root.
                    s_Temp = LocalApplicationData.CreateSubdirectory("temp");
                }
                return s_Temp;
            }
        }
        /// <summary>
        /// Aktueller Logpfad/Tracepfad, wird aber auch von den Debug-Methoden verwendet
        /// </summary>
        private static DirectoryInfo s_Trace = null;
        /// <summary>
        /// Gibt das derzeitige Logverzeichnis zurück. Die SetTraceFolder()-Methode kann
        /// verwendet werden falls für Debugzwecke ein anderes Logverzeichnis verwendet werden soll.
        /// </summary>
        public static DirectoryInfo Trace
        {
            get
            {
                if ((s_Trace == null) || (!s_Trace.Exists))
                {
                    s_Trace = LocalApplicationData.CreateSubdirectory("Log");
                }
                return s_Trace;
            }
        }
        /// <summary>
        /// Aktueller Daten-Ordner, wird allerdings auch von den Xml- und Data-Methoden
        /// mit verwendet
        /// </summary>
        private static DirectoryInfo s_Data = null;
        /// <summary>
        /// Gibt den Daten-Ordner für das Programm zurück. Hier können alle Daten angelegt
        /// werden die auf Dauer benötigt werden. Alle temporären Dateien sollten aber eher
        /// in (Directories.Temp) oder (Directories.Trace) abgelegt werden.
        /// </summary>
        public static DirectoryInfo Data
        {
            get
            {
                if ((s_Data == null) || (!s_Data.Exists))
                {
                    s_Data = LocalApplicationData.CreateSubdirectory("Data");
                }
                return s_Data;
            }
        }

        #endregion
        /// <summary>
        /// Setzt alle Speicher, aus denen die Verzeichnisse gelesen werden, auf null, damit beim
        /// nächsten Get eine Aktualisierung wirklich stattfindet.
        /// </summary>
        private static void ResetDirectories()
        {
            // With NeverResetLocalApplicationFolder set, the root stays. Data and Temp are then
            // rebuilt under the old root, not under the new names.
            if (!NeverResetLocalApplicationFolder)
            {
                s_LocalApplicationData = null;
            }
            // Data and Temp are always cleared, because their next get derives them from
            // LocalApplicationData.
            s_Data = null;
            if (!NeverResetTraceFolder)
            {
                s_Trace = null;
            }
            s_Temp = null;
        }

        /// <summary>
        /// Gibt den gewünschten Pfad zu dem angegebenen subPath und dem Programmverzeichnis zurück.
        /// </summary>
        /// <param name="subPath">angegebener Ordner in dem Programmverzeichnis</param>
        /// <returns>Den Pfad welcher von den Parametern gebildet wrid</returns>
        public static string GetPathInApplicationProgramDirectory(string subPath)
        {
            return Path.Combine(ApplicationProgramDirectory, subPath);
        }

        /// <summary>
        /// Gibt den gewünschten Pfad im Datenverzeichnis. Dabei ist zu beachten, dass kein "\" am Anfang gebraucht wird.
        /// </summary>
        /// <param name="subPath">Pfad hinter dem Datenverzeichnis</param>
        /// <returns>Pfad innerhalb des Gewünschten Datenverzeichnisses</returns>
        public static string GetPathInDataDirectory(string subPath)
        {
            // If subPath is rooted, Path.Combine returns subPath alone, and the result lies
            // outside the data folder. Reading Data creates that folder as a side effect.
            return Path.Combine(Data.FullName, subPath);
        }

        /// <summary>
        /// Zum Testen kann der Pfad für den Log/Fehlerpfad geändert werden.
        /// </summary>
        /// <param name="tracePath">Ordner wohin alle Tracedateien geschrieben werden sollen</param>
        public static void SetTraceFolder(string tracePath)
        {
            // The folder is not created here. If tracePath does not exist, the next Trace get
            // replaces it with the Log folder under LocalApplicationData. Set
            // NeverResetTraceFolder to keep this path across name changes.
            s_Trace = new DirectoryInfo(tracePath);
        }

        /// <summary>
        /// Setzt den Ordner welcher normalerweise in LocalApplicationData abliegt. Kann zum Testen, oder für temporäre
        /// Ergänzungen verwendet werden.
        /// </summary>
        /// <param name="path">Ordner wohin die interne Programminformationen abgelegt werden sollen</param>
        public static void SetLocalApplicationFolder(string path)
        {
            // Only the root is replaced. Data, Temp and Trace folders that are already cached keep
            // pointing at the previous root until they are reset or vanish. A path that does not
            // exist is replaced on the next get.
            s_LocalApplicationData = new DirectoryInfo(path);
        }
    }
}
