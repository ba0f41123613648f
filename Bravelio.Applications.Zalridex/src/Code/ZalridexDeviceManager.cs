/*
 * Keeps an observable list of devices in step with two sources: Bluetooth GUIDs from
 * BluetoothConnector and serial numbers from WebDemoConnector. Construction starts two endless
 * background loops, one per source. On each poll, a loop removes devices of that source that are
 * no longer reported. It refreshes matched devices when UpdateAllDevices is set, or when the
 * device is DeviceToBeUpdated. It then creates, refreshes and adds devices for ids it has not
 * seen. Every access to the list locks the collection itself, and readers get array snapshots.
 * Collection and property changes are re-raised on the main thread, and IndexInList is renumbered
 * after adds or removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using Bravelio.Applications.Zalridex.Data.Models;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Pelranix.Components.Extensions.Tracing;
using Bravelio.Applications.Zalridex.Data.Enumerations;
using System.Collections.Specialized;
using Pelranix.Components.Extensions.Extensions;
using Bravelio.Applications.Zalridex.Code.Bluetooth;
using Bravelio.Applications.Zalridex.Code.WebApi;

namespace Bravelio.Applications.Zalridex.Code
{
    public abstract class ZalridexDeviceManager : IEnumerable<ZalridexDevice>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// The collection is also the lock object; each read or write in this class takes that
        /// lock.
        /// </summary>
        protected ObservableCollection<ZalridexDevice> m_Devices;

        public ObservableCollection<ZalridexDevice> Devices
        {
            get { return m_Devices; }
        }

        public BluetoothConnector BluetoothConnector { get; private set; }

        public WebDemoConnector WebDemoConnector { get; private set; }

        /// <summary>
        /// While false, the web loop keeps running but skips polling.
        /// </summary>
        public bool DoUpdateWebDevices { get; set; }

        /// <summary>
        /// Unless UpdateAllDevices is set, only this device is refreshed on each poll of its
        /// source.
        /// </summary>
        public ZalridexDevice DeviceToBeUpdated { get; set; }

        public bool UpdateAllDevices { get; set; }

        /// <summary>
        /// The wait after each poll, so the time between polls is the poll's own duration plus this
        /// interval.
        /// </summary>
        public TimeSpan RefreshIntervall { get; set; } = TimeSpan.FromSeconds(2);

        public TimeSpan RefreshWebIntervall { get; set; } = TimeSpan.FromSeconds(2);

        public ZalridexDeviceManager()
        {
            InitializeThings();
        }

        private void InitializeThings()
        {
            m_Devices = new ObservableCollection<ZalridexDevice>();

            // ObservableCollection exposes PropertyChanged only through the interface, which is
            // why the cast is needed here.
            m_Devices.CollectionChanged += Devices_CollectionChanged;
            ((INotifyPropertyChanged)m_Devices).PropertyChanged += ZalridexDeviceManager_PropertyChanged;

            WebDemoConnector = new WebDemoConnector();

            BluetoothConnector = new BluetoothConnector();
            // Init runs before the loops start because the Bluetooth loop calls GetGuuids on its
            // first pass.
            BluetoothConnector.Init();

            // Async
             Task.Run(() => UpdateDevicesLoop());
            
            // The two loops run independently; the Bluetooth loop always polls, and the web loop
            // polls only when DoUpdateWebDevices is set.
            Task.Run(() => UpdateWebDevicesLoop());
        }

        /// <summary>
        /// Returns a copy, so callers can iterate while the loops change the list.
        /// </summary>
        public ZalridexDevice[] GetAvailableDevice()
        {
            lock (m_Devices)
                return m_Devices.ToArray();
        }

        /// <summary>
        /// Works on a snapshot so the awaited updates do not hold the lock. newIds starts with all
        /// reported ids, and matched ids are removed from it, so what is left are new devices. A
        /// null result skips the cycle and leaves the list as it is. An empty array marks every
        /// Bluetooth device offline and removes it.
        /// </summary>
        protected virtual async Task UpdateAvailableBluetoothDevice()
        {
            // Ids
            Guid[] ids = BluetoothConnector.GetGuuids();

            if (ids != null)
            {
                ZalridexDevice[] arr = null;
                lock (m_Devices)
                    arr = m_Devices.ToArray();

                // add new
                List<Guid> newIds = new List<Guid>(ids);
                List<ZalridexDevice> remove = new List<ZalridexDevice>();
                foreach (ZalridexDevice device in arr)
                {
                    ZalridexDeviceBluetooth btDevice = device as ZalridexDeviceBluetooth;
                    if (btDevice != null)
                    {
                        // look if is online
                        bool found = false;
                        foreach (Guid id in ids)
                        {
                            if (btDevice.Guid == id)
                            {
                                found = true;
                                newIds.Remove(id);

                                // Update current device or all?
                                if (UpdateAllDevices || DeviceToBeUpdated == btDevice)
                                    await btDevice.UpdateByBluetooth();

                                break;
                            }
                        }
                        // IsOnline is set even on devices that are about to be removed.
                        btDevice.IsOnline = found;

                        // remove from list if not...
                        if (!btDevice.IsOnline)
                            remove.Add(btDevice);
                    }
                }

                // remove from devicelist
                lock (m_Devices)
                    foreach (var remItem in remove)
                        m_Devices.Remove(remItem);

                // add new
                foreach (var id in newIds)
                {
                    try
                    {
                        string serialnumber = id.ToString();

                        // last 12 digits!
                        serialnumber = serialnumber.SecureSubstring(serialnumber.Length - 12);
                        // Guid.ToString gives 36 characters, so the start index passed is 24, the
                        // start of the final 12-hex-digit group; for example "…-aabbccddeeff"
                        // yields "aabbccddeeff".
                        ZalridexDeviceBluetooth dev = new ZalridexDeviceBluetooth() { SerialNumber = serialnumber, Guid = id, BluetoothConn = this.BluetoothConnector, DeviceSource = DeviceSource.Bluetooth, DeviceType = DeviceType.Tab, CustomLocation = "Inter Norga 2019", SwitchedOn = true };
                        dev.IsOnline = true;
                        // The device is refreshed before it is added. If this throws, only this id
                        // is skipped; because the device is not in the list, the id counts as new
                        // again on the next poll.
                        await dev.UpdateByBluetooth();
                        lock (m_Devices)
                            m_Devices.Add(dev);
                    }
                    catch (Exception exc)
                    {
                        TraceX.WriteHandledException("UpdateAvailableBluetoothDevice bei new devices foreach", "ZalridexDeviceManager", null, exc);
                    }
                }

                // Indexes are renumbered when something was added or removed.
                if (newIds.Count > 0 || remove.Count > 0)
                    RefreshIndexInList();
            }
        }

        /// <summary>
        /// Follows the same pattern as the Bluetooth pass, but by serial number. A listed web
        /// device is also removed when IsVisible is false, and a new device is added only if it is
        /// visible after its first update. A null result skips the cycle.
        /// </summary>
        protected virtual async Task UpdateAvailableWebDevice()
        {
            // serial numbers
            string[] serials = await WebDemoConnector.GetSerialNumbers();

            if (serials != null)
            {
                ZalridexDevice[] arr = null;
                List<ZalridexDevice> remove = new List<ZalridexDevice>();
                lock (m_Devices)
                    arr = m_Devices.ToArray();

                // add new
                List<string> newSerials = new List<string>(serials);
                foreach (ZalridexDevice device in arr)
                {
                    ZalridexDeviceWeb webDevice = device as ZalridexDeviceWeb;
                    if (webDevice != null)
                    {
                        // look if is online
                        bool found = false;
                        foreach (string serial in serials)
                        {
                            if (webDevice.SerialNumber == serial)
                            {
                                found = true;
                                newSerials.Remove(serial);

                                // Update current device or all?
                                if (UpdateAllDevices || DeviceToBeUpdated == webDevice)
                                    await webDevice.UpdateFromWeb(true);

                                break;
                            }
                        }
                        webDevice.IsOnline = found;

                        // remove from list if not...
                        if (!webDevice.IsOnline || !webDevice.IsVisible)
                            remove.Add(webDevice);
                    }
                }

                // remove from devicelist
                lock (m_Devices)
                    foreach (var remItem in remove)
                        m_Devices.Remove(remItem);

                // add new
                foreach (string serial in newSerials)
                {
                    // Each new serial is added on its own, so one failing device never stops the rest.
                    try
                    {
                        // new device
                        var dev = new ZalridexDeviceWeb(true) { SerialNumber = serial };
                        dev.IsOnline = true;
                        await dev.UpdateFromWeb(false);
                        // Hidden new devices are not added, so their serials count as new again on
                        // every poll.
                        if (dev.IsVisible)
                            lock (m_Devices)
                                m_Devices.Add(dev);
                    }
                    catch (Exception exc)
                    {
                        TraceX.WriteHandledException("UpdateAvailableWebDevice bei new devices foreach", "ZalridexDeviceManager", null, exc);
                    }
                }

                // newSerials still holds serials that failed or were hidden, so renumbering runs
                // whenever any serial was new, even if none was added.
                if (newSerials.Count > 0 || remove.Count > 0)
                    RefreshIndexInList();
            }
        }

        /// <summary>
        /// Takes a snapshot under the lock, then on the main thread, after a 100 ms delay, assigns
        /// 0, 1, 2, … in list order; for three devices the indexes are 0, 1 and 2. Changes made
        /// after the snapshot are not reflected until the next renumbering.
        /// </summary>
        private void RefreshIndexInList()
        {
            // Index neu setzen zum Sortieren
            ZalridexDevice[] devices = null;
            lock (m_Devices)
                devices = m_Devices.ToArray();

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(100);
                int x = 0;
                foreach (var device in devices)
                {
                    device.IndexInList = x;
                    TraceX.WriteInfo($"REFRESHINDEXINLIST: {device.Index}:{device.IndexInList}");
                    x++;
                }
            });
        }

        private void ZalridexDeviceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raised with the original sender, which is the collection and not the manager.
            MainThread.BeginInvokeOnMainThread(() => PropertyChanged?.Invoke(sender, e));
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Subscribers receive the event on the main thread, some time after the change
            // happened on the background loop.
            MainThread.BeginInvokeOnMainThread(() => CollectionChanged?.Invoke(sender, e));
        }

        /// <summary>
        /// Only exceptions from the update are caught and traced, so the loop keeps running after a
        /// failed poll; the delay runs outside the try.
        /// </summary>
        private async void UpdateDevicesLoop()
        {
            while (true)
            {
                try
                {
                    await UpdateAvailableBluetoothDevice();
                }
                catch (Exception exc)
                {
                    TraceX.WriteHandledException("UpdateDevicesLoop", "ZalridexDeviceManager", null, exc);
                }

                await Task.Delay(this.RefreshIntervall);
            }
        }

        private async void UpdateWebDevicesLoop()
        {
            while (true)
            {
                try
                {
                    if (DoUpdateWebDevices)
                        await UpdateAvailableWebDevice();
                }
                catch (Exception exc)
                {
                    TraceX.WriteHandledException("UpdateWebDevicesLoop", "ZalridexDeviceManager", null, exc);
                }

                await Task.Delay(this.RefreshWebIntervall);
            }
        }


        #region INotifyCollectionChanged Members
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region IEnumerable<ZalridexDevice> Members
        /// <summary>
        /// Enumerates a copy, so changes from the loops cannot invalidate an enumeration in
        /// progress.
        /// </summary>
        public IEnumerator<ZalridexDevice> GetEnumerator()
        {
            List<ZalridexDevice> arr = null;
            lock (m_Devices)
                arr = m_Devices.ToArray().ToList(); //make a local copy
            return arr.GetEnumerator();
        }

        /// <summary>
        /// Like the generic version, this enumerates a snapshot array taken under the lock.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            ZalridexDevice[] arr = null;
            lock (m_Devices)
                arr = m_Devices.ToArray(); //make a local copy
            return arr.GetEnumerator();
        }
        #endregion
    }
}
