/*
 * Device model that controls one Bluetooth device through a shared BluetoothConnector, addressing
 * it by Guid. Commands go out as short text lines ending in CR LF: SS with a three-digit nominal
 * temperature, ON or OF, and the queries GS, GT and GK. Replies come back through the connector's
 * DataReceived event and are appended to a lower-case buffer. The buffer is scanned for gs, gt and
 * gk followed by a number, and the values are applied on the main thread. BluetoothConn must be
 * set before any command or poll is sent.
 */
using System;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Bravelio.Applications.Zalridex.Data.Enumerations;
using Bravelio.Applications.Zalridex.Data.Models;
using Pelranix.Components.Extensions.Extensions;
using Pelranix.Components.Extensions.Helpers;
using Pelranix.Components.Extensions.Tracing;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Bravelio.Applications.Zalridex.Code.Bluetooth
{
    public class ZalridexDeviceBluetooth : ZalridexDevice
    {

        public Guid Guid { get; set; }

        private BluetoothConnector m_BluetoothConn = null;

        public BluetoothConnector BluetoothConn
        {
            get
            {
                return m_BluetoothConn;
            }

            // Moves the DataReceived subscription from the previous connector to the new one.
            // Assigning the same instance again changes nothing.
            set
            {
                if (value != m_BluetoothConn)
                {
                    if (m_BluetoothConn != null)
                    {
                        m_BluetoothConn.DataReceived -= BluetoothConnector_DataReceived;
                    }
                    m_BluetoothConn = value;
                    m_BluetoothConn.DataReceived += BluetoothConnector_DataReceived;
                }
            }
        }

        public ZalridexDeviceBluetooth() : base(true)
        {
            InitializeThings();

        }

        private void InitializeThings()
        {

            DeviceSource = DeviceSource.Bluetooth;

        }

        /// <summary>
        /// Time of the last nominal-temperature query or change. UpdateByBluetooth sends GS only
        /// when this is more than 3 seconds old.
        /// </summary>
        private DateTime m_LastSollAsk = DateTime.MinValue;

        
        /// <summary>
        /// Changes only the local beef nominal value; nothing is sent to the device.
        /// </summary>
        public async override Task<double> ChangeNominalBeefTemperatur(double changeTemperature)
        {

            TemperatureBeefNominal += changeTemperature;

            return TemperatureBeefNominal;
        }


        /// <summary>
        /// Stamping m_LastSollAsk first keeps polls within the next 3 seconds from sending GS, so a
        /// GS reply cannot overwrite the value being set here. Returns TemperatureNominal after the
        /// send.
        /// </summary>
        public async override Task<double> ChangeNominalHeatingTemperatur(double changeTemperature)
        {
            m_LastSollAsk = DateTime.Now;

            await SetNominalHeatingTemperature(TemperatureNominal + changeTemperature);


            return TemperatureNominal;
        }

        /// <summary>
        /// The value passes through MathEx.RoundToInt and MathEx.MinMax with bounds 20 and 140, and
        /// is sent as three zero-padded digits. For example, 76 is sent as "SS076\r\n". The local
        /// TemperatureNominal is set only after the send task finishes.
        /// </summary>
        public async override Task SetNominalHeatingTemperature(double temperature)
        {

            int temperatureInt = MathEx.RoundToInt(temperature);
            temperatureInt = MathEx.MinMax(temperatureInt, 20, 140);
            await m_BluetoothConn.SendData(Guid, string.Format("SS{0:000}\r\n", temperatureInt));
            TemperatureNominal = temperatureInt;
        }

        public async override Task SetSwitchedOn(bool switchedOn)
        {

            var cmd = (switchedOn == true) ? "ON" : "OF";


            // SwitchedOn is set before sending. The connector logs write failures instead of
            // throwing, so the local state changes either way.
            SwitchedOn = switchedOn;

            await m_BluetoothConn.SendData(Guid, $"{cmd}\r\n");


        }

        /// <summary>
        /// Returns the new local state, not a value read back from the device.
        /// </summary>
        public async override Task<bool> ToggleSwitchOnOff()
        {

            await SetSwitchedOn(!SwitchedOn);
            return SwitchedOn;
        }

        /// <summary>
        /// Performs one polling round: GS at most every 3 seconds, then GT and GK on every call,
        /// each followed by 100 ms. The answers arrive later through DataReceived.
        /// </summary>
        public async Task UpdateByBluetooth()
        {

            if (m_LastSollAsk.AddSeconds(3) < DateTime.Now)
            {
                m_LastSollAsk = DateTime.Now;
                await m_BluetoothConn.SendData(Guid, "GS\r\n");
                await Task.Delay(100);
            }

            await m_BluetoothConn.SendData(Guid, "GT\r\n");

            await Task.Delay(100);

            await m_BluetoothConn.SendData(Guid, "GK\r\n");

            await Task.Delay(100);


        }



        /// <summary>
        /// Receive buffer. Each chunk is trimmed and lower-cased before it is appended, so a reply
        /// split across notifications can still be parsed.
        /// </summary>
        private string m_ReceivedData = string.Empty;

        /// <summary>
        /// Tries the three keywords in a fixed order on the same buffer. LastContact is set for
        /// every chunk, even one containing no keyword.
        /// </summary>
        private void AnalyseReceivedData(string data)
        {
            TraceX.WriteInfo(nameof(AnalyseReceivedData), this.GetType().Name, data);

            m_ReceivedData += data.Trim().ToLower();

            ParseFor("gs", ReceiveKeyword.Soll);
            ParseFor("gt", ReceiveKeyword.Ist);
            ParseFor("gk", ReceiveKeyword.Kern);

            LastContact = DateTime.Now;
        }

        /// <summary>
        /// Reads an optional leading minus sign and the digits right after the first occurrence of
        /// keyword. Example: buffer "gk-5x" yields "-5", which stays -5 after the clamp, so for
        /// Kern BeefSensorExists becomes true and TemperatureBeef -5. A value of -20 or lower marks
        /// the sensor absent and sets TemperatureBeef to 0. A keyword with no digits after it
        /// causes no update, but the buffer is still cut.
        /// </summary>
        private void ParseFor(string keyword, ReceiveKeyword keywordType)
        {
            int result;
            try
            {
                var resultIndex = m_ReceivedData.IndexOf(keyword);

                if (resultIndex >= 0)
                {
                    var resultString = string.Empty;

                    resultIndex += keyword.Length;
                    while (resultIndex < m_ReceivedData.Length)
                    {
                        var ch = m_ReceivedData[resultIndex];
                        if (char.IsDigit(ch))
                        {
                            resultString += ch.ToString();
                        }
                        else
                        {
                            if ((ch == '-') && (resultString.Length == 0))
                            {
                                resultString += "-";
                            }
                            else
                            {
                                break;
                            }
                        }
                        resultIndex++;

                    }


                    if (int.TryParse(resultString, out result))
                    {

                        // Values below -20 are raised to -20.
                        result = Math.Max(-20, result);

                        // The property change is posted to the main thread and uses the result
                        // captured in this call.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {

                            switch (keywordType)
                            {
                                case ReceiveKeyword.Soll:

                                    TemperatureNominal = result;

                                    break;

                                case ReceiveKeyword.Ist:

                                    TemperatureCurrent = result;

                                    break;

                                case ReceiveKeyword.Kern:

                                    BeefSensorExists = (result > -10);
                                    if (BeefSensorExists)
                                    {                                        
                                        TemperatureBeef = result;
                                    }
                                    else
                                    {
                                        TemperatureBeef = 0;
                                    }
                                    break;

                            }
                        });

                    }

                    // The buffer is cut at resultIndex through SecureSubstring, so the matched
                    // keyword is not found again on the next pass.
                    m_ReceivedData = m_ReceivedData.SecureSubstring(resultIndex);

                }

            }
            catch (Exception ex)
            {
                TraceX.WriteHandledException(nameof(AnalyseReceivedData), this.GetType().Name, keyword, ex, true);
            }

        }

        /// <summary>
        /// Set while a DataReceived call is being handled; a call that arrives while it is set is
        /// skipped entirely.
        /// </summary>
        private bool m_IsInBluetoothConnector_DataReceived = false;

        private void BluetoothConnector_DataReceived(object sender, BluetoothConnector.DataReceivedEventArgs e)
        {

            if (m_IsInBluetoothConnector_DataReceived == false)
            {
                try
                {
                    m_IsInBluetoothConnector_DataReceived = true;

                    //wird beim Eintreffen vom LowBro/Bt aufgerufen

                    if (e.Guid == Guid)
                    {
                        AnalyseReceivedData(e.Data);
                    }


                }
                finally
                {
                    m_IsInBluetoothConnector_DataReceived = false;
                }
            }

        }


    }

}
