/*
 * Restricts an application to machines whose network adapter MAC addresses appear in an encrypted
 * license file. The constructor resolves the file path and decrypts the file into the list of
 * permitted MACs, swallowing failures so that the instance stays invalid instead of throwing.
 * CheckLicenseAndThrowIfInvalid compares the current machine's MACs against that list and,
 * depending on the mode, either schedules an exception or lets IsValid read true until a one-shot
 * timer clears it. CreateLicenseFile builds the matching file by encrypting the current MACs
 * joined with "|", so writer and reader must use the same pass phrase.
 */
using Pelranix.Components.Extensions.Extensions;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Classes.Licensing
{
    public class License
    {
        /// <summary>
        /// Holding the timer in a field keeps it from being garbage collected before it fires, and
        /// lets the callback dispose it.
        /// </summary>
        private System.Threading.Timer m_TimerSetIsValidTimeout;
        /// <summary>
        /// licenseTimeoutTime1 in Millisekunden
        /// </summary>
        private int m_LicenseTimeoutTime = 2700000;// 2700000 = 1000 * 60 * 45 = 45 min
        private string m_LicenseFilePath;
        /// <summary>
        /// Starts empty, so if no file is read then no MAC can match and CheckLicense returns
        /// false.
        /// </summary>
        private string[] m_ValidMacs;

        private const string DefaultPassPhrase = @"LICENSE_PASSPHRASE_PLACEHOLDER";

        private string m_PassPhrase;
        /// <summary>
        /// Starts false, and only CheckLicenseAndThrowIfInvalid can set it to true.
        /// </summary>
        private bool m_IsValid = false;

        /// <summary>
        /// true wenn das Lizenz Maschinenabhängig ist und die Maschine kein Lizenz hat, wird net beendet, nach 45 min wird die Anwendung beendet
        /// </summary>
        public bool IsValid
        {
            get
            {
                return m_IsValid;
            }
        }

        /// <summary>
        /// Konstruktor, setzt die Werkzeuge um eine LicenseDat zu erzeugen/dekodieren
        /// </summary>
        /// <param name="passPhrase"></param>
        /// <param name="licenseFilePath"></param>
        public License(string passPhrase = DefaultPassPhrase, string licenseFilePath = null)
        {
            try
            { 
            m_PassPhrase = passPhrase;
            if (licenseFilePath == null)
            {
                m_LicenseFilePath =  System.IO.Path.Combine(Pelranix.Components.Extensions.Settings.Directories.ApplicationProgramDirectory, "license.dat");
            }
            else
            {
                m_LicenseFilePath = licenseFilePath;
            }
            m_ValidMacs = new string[] { };
            // Decoding runs once, here, so the list of permitted MACs does not change if the file
            // is later replaced.
            DecodeLicenseDat();
            }
            catch (System.Exception)
            {
                // Any failure during setup leaves the license invalid instead of reaching the
                // caller.
                m_IsValid = false;
            }
        }

        /// <summary>
        /// prüft ob die Lizenz in der NIC des aktullen Rechner vorhanden ist
        /// </summary>
        /// <param name="licenseTimeoutTime"></param>
        /// <param name="mode"></param>
        public void CheckLicenseAndThrowIfInvalid(int licenseTimeoutTime = 30000, Mode mode = Mode.ThrowExceptionAfterTimeout)
        {
            // The 30000 ms default overrides the 45-minute field value, and that field is read
            // only by ThrowExceptionAfterTimeout.
            m_LicenseTimeoutTime = licenseTimeoutTime;
            try
            {
                bool _isLicenseValid = CheckLicense();
                if (!_isLicenseValid)
                {
                    TraceX.WriteLine2(TraceXLevel.Exception, TraceCategory.Extensions_DirectoryInfo, "Lizenz ist nicht gültig");
                }

                // Mode.DoNothing has no case, so IsValid keeps its previous value, which is false
                // unless an earlier call set it.
                switch (mode)
                {
                    case Mode.ThrowExceptionAfterTimeout:
                        m_IsValid = _isLicenseValid;
                        if (!_isLicenseValid)
                        {
                            // The call is not awaited, so this method returns at once and the
                            // exception is raised later, outside this try block.
                            ThrowExceptionAfterTimeout();
                        }
                        break;
                    case Mode.SetIsValidAfterTimeout:
                        // This mode grants a grace period: IsValid reads true right away, even
                        // when the check has failed.
                        m_IsValid = true;
                        if (!_isLicenseValid)
                        {
                            // The period is Infinite, so the callback runs once after
                            // licenseTimeoutTime ms; it marks the license invalid and releases the
                            // timer.
                            m_TimerSetIsValidTimeout= new System.Threading.Timer(delegate(object x)
                            {
                                m_IsValid = false;
                                if (m_TimerSetIsValidTimeout != null)
                                {
                                    m_TimerSetIsValidTimeout.Dispose();
                                    m_TimerSetIsValidTimeout = null;
                                }
                            }, null, licenseTimeoutTime, System.Threading.Timeout.Infinite);
                        }
                        break;
                }

            }
            catch (System.Exception)
            {
                m_IsValid = false;
            }
        }

        /// <summary>
        /// writes the license dat file to disk drive 
        /// </summary>
        public void CreateLicenseFile()
        {
            // Writes to the local application data directory, not to the program directory that
            // the constructor reads by default.
            string _licensePath = System.IO.Path.Combine(Pelranix.Components.Extensions.Settings.Directories.LocalApplicationData.FullName, "license.dat");
            CreateLicenseFile(_licensePath);
        }

        /// <summary>
        /// writes the license dat file to disk  source (or a targetPath) 
        /// </summary>
        /// <param name="targetPath"></param>
        public void CreateLicenseFile(string targetPath)
        {
            // All of this machine's MACs are joined with "|", the same separator that
            // DecodeLicenseDat splits on.
            string decoded = Tracing.TraceX.GetMacAddresses().ToConcatedString("|");
            string encoded = Encode(decoded);
            System.IO.File.WriteAllText(targetPath, encoded);
        }

        /// <summary>
        /// returns true if this devices NIC contents to the licensed NIC
        /// </summary>
        /// <returns></returns>
        public bool CheckLicense()
        {
            try
            {
                string[] macAddresses = Tracing.TraceX.GetMacAddresses();
                foreach (string mac in macAddresses)
                    foreach (string validMac in m_ValidMacs)
                    {
                        // The comparison is an exact, case-sensitive string match, so it relies on
                        // GetMacAddresses formatting addresses the same way when the file is
                        // created and when it is checked.
                        if (mac == validMac)
                        {
                            return true;
                        }
                    }

                TraceX.WriteLine(TraceXLevel.Important, "License.CheckLicense keine gültige Lizenz vorhanden", "License", string.Format("eigene Macs: {0}, lizensierte Macs: {1}", macAddresses.ToConcatedString(", "), m_ValidMacs.ToConcatedString(", "))); 

                return false;
            }
            catch (System.Exception)
            {
                // Any error in reading the MACs counts as an unlicensed machine.
                return false;
            }

        }

        /// <summary>
        /// Because this is async void, the exception thrown after the delay cannot be caught by
        /// whoever called CheckLicenseAndThrowIfInvalid.
        /// </summary>
        private async void ThrowExceptionAfterTimeout()
        {
            await System.Threading.Tasks.Task.Delay(m_LicenseTimeoutTime);
            throw new InvalidLicenseException("Die Lizenz ist nicht gültig.");
        }

        private void DecodeLicenseDat()
        {
            try
            {
                if (System.IO.File.Exists(m_LicenseFilePath))
                {
                    string encoded = System.IO.File.ReadAllText(m_LicenseFilePath);
                    string decoded = Decode(encoded);
                    // StringSplitOptions.None keeps empty entries, so decoding an empty string
                    // gives an array with one empty element.
                    m_ValidMacs = decoded.Split(new string[] { "|" }, System.StringSplitOptions.None);

                    TraceX.WriteLine(TraceXLevel.Debug, "License.DecodeLicenseDat license.dat dekodiert.", "License", string.Format("Anzahl an ValidMacs: {0}", m_ValidMacs.Length));
                }
                else
                {
                    TraceX.WriteLine(TraceXLevel.Important, "License.DecodeLicenseDat keine license.dat vorhanden.", "License");
                }
            }
            catch (System.Exception _Ex)
            {
                // A wrong pass phrase or a corrupt file ends up here, which leaves m_ValidMacs
                // empty.
                TraceX.WriteLine(TraceXLevel.Exception, "License.DecodeLicenseDat wirft Exception", "License", _Ex);
            }
        }

        private string Decode(string source)
        {
            return StringCipher.Decrypt(source, m_PassPhrase);
        }
        private string Encode(string decoded)
        {
            return StringCipher.Encrypt(decoded, m_PassPhrase);
        }

        public enum Mode
        {
            DoNothing,
            ThrowExceptionAfterTimeout,
            SetIsValidAfterTimeout
        }
    }
}
