/*
 * Discovers Bluetooth LE devices, connects to the matching ones and relays text between them and
 * the rest of the app. Init subscribes to adapter status. Powering on starts a scan, and each
 * completed scan restarts itself five seconds later. Powering off stops scanning and empties the
 * device list. Each scan hit is matched by device name, advertised local name or advertised
 * service UUID, wrapped in a BluetoothHelperDevice, added to m_ConnectedDevices and connected.
 * Helper data is re-raised as DataReceived keyed by the device Id, and SendData writes to the
 * valid devices with a given Id. m_ConnectedDevices is shared by scan, send and disconnect
 * callbacks, so after construction it is changed only under its own lock and iterated through
 * array snapshots.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BluetoothLE;
using Pelranix.Components.Extensions.Tracing;
using Xamarin.Essentials;
using Bravelio.Applications.Zalridex.Code.Enumerations;

namespace Bravelio.Applications.Zalridex.Code.Bluetooth
{
    public class BluetoothConnector
    {



        /// <summary>
        /// Service UUID that marks a scan result as a target device when it appears among the
        /// advertised ServiceUuids.
        /// </summary>
        public static readonly Guid GuidServiceZalridex01 = new Guid("569a1101-b87f-490c-92cb-11ba5ea5167c");
        public static readonly Guid GuidCharacteristicTx = new Guid("569A2001-B87F-490C-92CB-11BA5EA5167C");
        public static readonly Guid GuidCharacteristicRx = new Guid("569A2000-B87F-490C-92CB-11BA5EA5167C");


        private int m_StartScanCounter = 0;

        /// <summary>
        /// Holds the helpers created by ScanResult until they report DeviceDisconnecting or the
        /// adapter powers off. The list also serves as the lock object guarding itself.
        /// </summary>
        private List<BluetoothHelperDevice> m_ConnectedDevices;


        public event EventHandler<DataReceivedEventArgs> DataReceived;
        /// <summary>
        /// Raises DataReceived synchronously on whatever thread delivered the helper's data, and
        /// does nothing when there are no subscribers.
        /// </summary>
        protected void OnDataReceived(Guid _Guid, string _Data)
        {
            if (DataReceived != null)
            {
                DataReceived(this, new DataReceivedEventArgs(_Guid, _Data));
            }
        }

        public event EventHandler<DataSendDebugOnlyEventArgs> DataSendDebugOnly;
        /// <summary>
        /// Called once per successful device write in SendData, carrying exactly the text that was
        /// sent.
        /// </summary>
        protected void OnDataSendDebugOnly(string _Data)
        {
            if (DataSendDebugOnly != null)
            {
                DataSendDebugOnly(this, new DataSendDebugOnlyEventArgs(_Data));
            }
        }

        public BluetoothConnector()
        {
            InitializeThings();
        }

        private void InitializeThings()
        {
            m_ConnectedDevices = new List<BluetoothHelperDevice>();
        }




        /// <summary>
        /// Runs on the thread pool over a snapshot of the device list, so the lock is not held
        /// during writes. Every valid device whose Id equals guid gets the data, and a second or
        /// later match logs a warning. For example, two valid entries with the same Id give one
        /// warning with sendCounter 1. A failure on one device is logged and the loop moves on.
        /// Nothing is thrown to the caller, and when nothing matches, nothing is sent.
        /// </summary>
        public async Task SendData(Guid guid, string data)
        {

            await Task.Run(() =>
            {
                var sendCounter = 0;
                foreach (var device in GetDeviceArraySecure())
                {
                    if ((device.Id == guid) && (device.IsValid))
                    {
                        try
                        {


                            if (sendCounter > 0)
                            {
                                TraceX.WriteWarning("SendData ACHTUNG, mehrere Devices mit gleicher GUID vorhanden ", this.GetType().Name, $"guid: {guid} sendCounter: {sendCounter} data: {data}");

                            }

                            device.SendData(data);
                            OnDataSendDebugOnly(data);

                            sendCounter++;


                        }
                        catch (Exception ex)
                        {
                            TraceX.WriteHandledException(nameof(SendData), this.GetType().Name, $"sendCounter: {sendCounter}, data: {data}", ex, true);
                        }
                    }
                }
            });


        }



        /// <summary>
        /// Must run before any scanning happens, because the status subscription is what drives
        /// StartScan and StopScan. Each call adds another subscription. Errors from the status
        /// stream go to LogError.
        /// </summary>
        public async Task Init()
        {
            try
            {
                CrossBleAdapter.Current.WhenStatusChanged()
                    .Subscribe(
                        status => AdapterStatusChanged(status), 
                        error => LogError(error, nameof(Init)));
            }
            catch (Exception ex)
            {
                TraceX.WriteHandledException(nameof(Init), this.GetType().Name, null, ex, true);
            }

        }


        /// <summary>
        /// Returns the Ids of valid devices in list order, or an empty array when none is valid. An
        /// Id appears once per valid entry that carries it.
        /// </summary>
        public Guid[] GetGuuids()
        {
            var result = new List<Guid>();

            foreach (var device in GetDeviceArraySecure())
            {
                if (device.IsValid)
                {
                    result.Add(device.Id);
                }
            }

            return result.ToArray();

        }

        /// <summary>
        /// Copies the list under the lock so callers can iterate it without holding the lock while
        /// scan and disconnect callbacks change it.
        /// </summary>
        private BluetoothHelperDevice[] GetDeviceArraySecure()
        {
            BluetoothHelperDevice[] result = null;
            lock (m_ConnectedDevices)
            {
                result = m_ConnectedDevices.ToArray();
            }
            return result;
        }


        /// <summary>
        /// Only PoweredOn and PoweredOff trigger an action; every other status is just logged.
        /// </summary>
        private void AdapterStatusChanged(AdapterStatus status)
        {
            TraceX.WriteInfo("AdapterStatusChanged Status", this.GetType().Name, status.ToString());

            switch (status)
            {
                case AdapterStatus.PoweredOn:
                    StartScan();
                    break;

                case AdapterStatus.PoweredOff:
                    StopScan();
                    break;
            }
        }



        /// <summary>
        /// Clearing the list drops all helpers, so SendData and GetGuuids see no devices until a
        /// later scan adds them. Exceptions are logged and not rethrown.
        /// </summary>
        private void StopScan()
        {
            try
            {
                CrossBleAdapter.Current.StopScan();
                lock (m_ConnectedDevices)
                {
                    m_ConnectedDevices.Clear();
                }

            }
            catch (Exception ex)
            {

                TraceX.WriteHandledException(nameof(StopScan), this.GetType().Name, null, ex, true);

            }
        }



        private void StartScan()
        {
            m_StartScanCounter++;

            try
            {

                var startScan = DateTime.Now;
                TraceX.WriteInfo("StartScan ", this.GetType().Name, null);
                // Each hit goes to ScanResult and stream errors go to LogError. The completion
                // callback receives the start time and schedules the next scan.
                CrossBleAdapter.Current.Scan().Subscribe(scanResult => ScanResult(scanResult), error => LogError(error, nameof(StartScan)), () => ScanCompleted(startScan));



            }
            catch (Exception ex)
            {
                TraceX.WriteHandledException(nameof(StartScan), this.GetType().Name, null, ex, true);

                // If starting the scan throws, the device list is emptied as well.
                StopScan();
            }
        }

        private void LogError(Exception error, string text)
        {
            // The caller's method name, prefixed with "BTConnector.", is logged as context.
            TraceX.WriteHandledException(nameof(LogError), this.GetType().Name, "BTConnector." + text, error, true);
        }

        /// <summary>
        /// Being a completion callback, it is async void. It waits 5000 ms and then scans again,
        /// which keeps scanning in a loop while the adapter stays on.
        /// </summary>
        private async void ScanCompleted(DateTime startScanTime)
        {
            TraceX.WriteInfo("ScanCompleted ", this.GetType().Name, startScanTime.ToString());
            await Task.Delay(5000);
            StartScan();
        }


        /// <summary>
        /// A device counts as a target when any one test passes. Either its device name or its
        /// advertised local name, trimmed and lower-cased, contains one of the two marker
        /// substrings, or it advertises GuidServiceZalridex01.
        /// </summary>
        private void ScanResult(IScanResult scanResult)
        {
            var isTargetDevice = false;


            var name = scanResult.Device.Name;
            if (!string.IsNullOrWhiteSpace(name))
            {
                name = name.ToLower().Trim();

                if (name.Contains("laird"))
                {
                    isTargetDevice = true;
                }
                if (name.Contains("bl652-f92"))
                {
                    isTargetDevice = true;
                }

            }


            // Failures while reading advertisement data are swallowed, so the decision already
            // made from the device name still stands.
            try
            {
                if (scanResult.AdvertisementData != null)
                {
                    var localName = scanResult.AdvertisementData.LocalName;
                    var manu = scanResult.AdvertisementData.ManufacturerData;
                    var serviceData = scanResult.AdvertisementData.ServiceData;
                    var serviceUuids = scanResult.AdvertisementData.ServiceUuids;

                    var errors = new List<Exception>();
                    try
                    {
                        if (scanResult.AdvertisementData.ServiceUuids != null)
                        {
                            foreach (var service in scanResult.AdvertisementData.ServiceUuids)
                            {
                                if (service == GuidServiceZalridex01)
                                {
                                    isTargetDevice = true;

                                }


                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    if (!string.IsNullOrWhiteSpace(localName))
                    {
                        localName = localName.ToLower().Trim();

                        if (localName.Contains("laird"))
                        {
                            isTargetDevice = true;
                        }
                        if (localName.Contains("bl652-f92"))
                        {
                            isTargetDevice = true;
                        }

                    }
                }
            }
            catch (Exception)
            {

            }




            BluetoothHelperDevice newDevice = null;
            if (isTargetDevice)
            {
                lock (m_ConnectedDevices)
                {

                    // A new helper is created unless an entry with the same Uuid is already valid
                    // or has not completed init yet. An entry that completed init without becoming
                    // valid does not block it. Example: an existing entry with IsValid false and
                    // InitCompleted true leaves sendInit true, so a second entry with that Id is
                    // added.
                    var sendInit = true;
                    foreach (var device in m_ConnectedDevices.ToArray())
                    {
                        if (device.Id == scanResult.Device.Uuid)
                        {
                            if (device.IsValid || !device.InitCompleted)
                            {
                                sendInit = false;
                                break;
                            }

                            //Falls nicht send init gilt eine nicht validierte Verbindung die Verbindung als nicht zustande gekommen, und wird durch ein neues Device ersetzt

                        }

                    }


                    if (sendInit)
                    {
                        TraceX.WriteInfo("ScanResult passendes neues Device", this.GetType().Name, $"Device: id {scanResult.Device.Uuid} na {scanResult.Device.Name} st {scanResult.Device.Status} ps {scanResult.Device.PairingStatus}");

                        newDevice = new BluetoothHelperDevice()
                        {
                            Id = scanResult.Device.Uuid,
                            BtDevice = scanResult.Device,
                            DeviceType = DeviceType.LowBro,                            
                        };

                        // The handlers are attached before Connect is called, so early data and
                        // disconnects already reach this class.
                        newDevice.DataReceived += HelperDevice_DataReceived;
                        newDevice.DeviceDisconnecting += HelperDevice_DeviceDisconnecting;
                        newDevice.DeviceConnected += HelperDevice_DeviceConnected;

                        m_ConnectedDevices.Add(newDevice);
                    }
                }

                // Connect runs after the lock is released, so other callbacks can use the list
                // while the connection is set up.
                if (newDevice != null)
                {
                    newDevice.Connect();
                }
            }
        }

        private void HelperDevice_DeviceConnected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removing the sender lets a later scan result with the same Uuid create a fresh helper.
        /// Senders that are not a BluetoothHelperDevice are ignored.
        /// </summary>
        private void HelperDevice_DeviceDisconnecting(object sender, EventArgs e)
        {
            var device = sender as BluetoothHelperDevice;
            if (device != null)
            {
                lock (m_ConnectedDevices)
                {
                    m_ConnectedDevices.Remove(device);
                }
            }
        }

        private void HelperDevice_DataReceived(object sender, BluetoothHelperDevice.DataReceivedEventArgs e)
        {
            // Re-raises the data together with the helper's Id, so listeners can tell devices
            // apart.
            OnDataReceived(e.Device.Id, e.Data);
        }


        #region EventArgs

        /// <summary>
        /// Payload of DataReceived: the Id of the device that sent the data and the text as the
        /// helper delivered it.
        /// </summary>
        public class DataReceivedEventArgs : EventArgs
        {
            public string Data { get; private set; }
            public Guid Guid { get; private set; }

            public DataReceivedEventArgs(Guid _Guid, string _Data)
            {
                Guid = _Guid;
                Data = _Data;
            }
        }
        public class DataSendDebugOnlyEventArgs : EventArgs
        {
            public string Data { get; private set; }

            public DataSendDebugOnlyEventArgs(string _Data)
            {
                Data = _Data;
            }
        }

        #endregion

    }

}
