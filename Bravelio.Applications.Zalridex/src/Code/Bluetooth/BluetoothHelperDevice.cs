/*
 * Wraps one Bluetooth LE device so that text can be sent to it and received from it. Connect
 * subscribes to the device's connect and disconnect streams and starts the link. Each connect
 * triggers service and characteristic discovery, which stores the send and receive characteristics
 * matching BluetoothConnector's GUIDs. Once both are stored and the device is connected,
 * notifications are enabled and each one is decoded as UTF-8 and raised through DataReceived. A
 * disconnect following a connect raises DeviceDisconnecting once and then tears the link down,
 * while stream errors are traced rather than thrown.
 */
using System;
using System.Text;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Pelranix.Components.Extensions.Tracing;
using Plugin.BluetoothLE;

namespace Bravelio.Applications.Zalridex.Code.Bluetooth
{
  public class BluetoothHelperDevice
  {
    /// <summary>
    /// Shared by all instances; each constructor takes its current value and then increments it, so
    /// the first instance gets 0 and the second gets 1.
    /// </summary>
    private static int s_InstanceCounter;
    /// <summary>
    /// Counts every disconnect notification, including the ones ignored after the first has been
    /// handled.
    /// </summary>
    private int m_BtDevice_DeviceDisconnectedCounter;
    private DateTime m_ConnectStartTime;
    private bool m_DeviceConnectedCalled;
    /// <summary>
    /// Latches true on the first handled disconnect and is never reset in this class, so later
    /// SendData calls do nothing.
    /// </summary>
    private bool m_DeviceDisconnectedCalled;

    public int InstanceCountId { get; private set; }

    public bool InitCompleted
    {
      // Before Connect, m_ConnectStartTime is DateTime.MinValue, so this is already true; after
      // Connect at time T it stays false until activation or until T plus ten seconds.
      get { return (IsValid || (m_ConnectStartTime.AddSeconds(10) < DateTime.Now)); }
    }

    public Guid Id { get; set; }
    public IDevice BtDevice { get; set; }
    public IGattCharacteristic SendCharacteristic { get; set; }
    public IGattCharacteristic ReceivedCharacteristic { get; set; }
    public bool IsValid { get; private set; }
    public bool IsActivated { get; private set; }
    public DeviceType DeviceType { get; set; }

    public event EventHandler<EventArgs> DeviceDisconnecting;

    protected void OnDeviceDisconnecting()
    {
      DeviceDisconnecting?.Invoke(this, new EventArgs());
    }

    public event EventHandler<EventArgs> DeviceConnected;

    protected void OnDeviceConnected()
    {
      DeviceConnected?.Invoke(this, new EventArgs());
    }

    public event EventHandler<DataReceivedEventArgs> DataReceived;

    protected void OnDataReceived(string _Data)
    {
      // Device is set as well, so handlers can reach the device through the args as well as
      // through the sender.
      DataReceived?.Invoke(this,
        new DataReceivedEventArgs(_Data) { Device = this });
    }

    public BluetoothHelperDevice()
    {
      InitializeThings();
    }

    private void InitializeThings()
    {
      InstanceCountId = s_InstanceCounter++;
    }

    public void Connect()
    {
      // The handlers are subscribed before BtDevice.Connect starts the link, so they are in place
      // when the state changes.
      m_ConnectStartTime = DateTime.Now;

      BtDevice.WhenConnected().Subscribe(
        device => BtDevice_DeviceConnected(device),
        error => LogError(error, "ScanResult-WhenConnected"));

      BtDevice.WhenDisconnected().Subscribe(
        device => BtDevice_DeviceDisconnected(device),
        error => LogError(error, "ScanResult-WhenDisconnected"));

      BtDevice.Connect(null);
    }

    public void SendData(string data)
    {
      // Once a disconnect has been handled, writes are dropped silently; otherwise
      // SendCharacteristic must already have been found by discovery.
      if (!m_DeviceDisconnectedCalled)
      {
        var dataBytes = Encoding.UTF8.GetBytes(data);

        // The write result is ignored, and only errors are traced.
        SendCharacteristic.Write(dataBytes).Subscribe(result => { },
          error => LogError(error, "SendData"));
      }
    }

    private void LogError(Exception error, string text)
    {
      TraceX.WriteHandledException("LogError", "BluetoothHelperDevice", "BT-HelperDevice." + text, error, true);
    }

    private void Activate()
    {
      // IsActivated and IsValid are set straight after these subscriptions, without waiting for
      // the enable request to finish.
      ReceivedCharacteristic.EnableNotifications(false).Subscribe(
        result => { },
        error => LogError(error, "EnableNotifications"));

      ReceivedCharacteristic.WhenNotificationReceived().Subscribe(
        result => Characteristic_DataReceived(result),
        error => LogError(error, "ReceivedCharacteristic.WhenNotificationReceived"));

      IsActivated = true;
      IsValid = true;
    }

    private async System.Threading.Tasks.Task Deactivate()
    {
      if (ReceivedCharacteristic != null)
      {
        ReceivedCharacteristic.DisableNotifications().Subscribe(result =>
            DisableNotifications_Next(result),
          error => LogError(error, "DisableNotifications TR1"));

        // A fixed two-second pause lets the disable request run before CancelConnection is called.
        await System.Threading.Tasks.Task.Delay(2000);

        try
        {
          BtDevice.CancelConnection();
          // IsActivated is not reset here, so CheckAndActivate will not call Activate again on
          // this instance.
          ReceivedCharacteristic = null;
          SendCharacteristic = null;
        }
        catch (Exception ex)
        {
          TraceX.WriteHandledException("Deactivate.BtDevice.CancelConnection", "BluetoothConnector", null, ex, true);
        }
        // IsValid is cleared even if CancelConnection threw; the whole block is skipped when
        // ReceivedCharacteristic is already null.
        IsValid = false;
      }
    }

    private void DisableNotifications_Next(CharacteristicGattResult characteristicGattResult)
    {
    }

    private void DisableNotifications_Completed()
    {
      try
      {
        BtDevice.CancelConnection();
        IsValid = false;
      }
      catch (Exception ex)
      {
        TraceX.WriteHandledException("Deactivate.BtDevice.CancelConnection", "BluetoothConnector", null, ex, true);
      }
    }

    private void ServiceDiscovered(IGattService service)
    {
      TraceX.WriteInfo("ServiceDiscovered ",
        "BluetoothConnector", string.Format("Service: {0} D:{1}", service.Uuid, service.Device.Uuid), null, false);

      // The completion callback only traces the service once its characteristics have all been
      // reported.
      service.DiscoverCharacteristics().Subscribe(
        characteristics => Characteristics_Discovered(characteristics),
        error => LogError(error, "ServiceDiscovered"),
        () => DiscoverCharacteristics_Completed(service));
    }

    private void CheckAndActivate()
    {
      // Runs after each matching characteristic is stored, so activation happens when the second
      // of the pair arrives, in either order.
      if (!IsActivated
          && BtDevice != null
          && BtDevice.IsConnected()
          && ReceivedCharacteristic != null
          && SendCharacteristic != null)
      {
        Activate();
      }
    }

    private void BtDevice_DeviceDisconnected(IDevice device)
    {
      m_BtDevice_DeviceDisconnectedCounter++;

      // Only the first disconnect after a connect gets past this check.
      if (m_DeviceConnectedCalled && !m_DeviceDisconnectedCalled)
      {
        m_DeviceDisconnectedCalled = true;

        OnDeviceDisconnecting();

        try
        {
          // Deactivate is started without being awaited, so this handler returns during its
          // two-second delay and the catch sees only exceptions thrown before that delay.
          Deactivate();
        }
        catch (Exception ex)
        {
          TraceX.WriteHandledException("BtDevice_DeviceDisconnected", "BluetoothConnector", null, ex, true);
        }
      }
    }

    private void BtDevice_DeviceConnected(IDevice device)
    {
      TraceX.WriteInfo("BtDevice_DeviceConnected ",
        "BluetoothConnector", string.Format("Device: id {0} na {1} st {2} ps {3}",
        device.Uuid, device.Name, device.Status, device.PairingStatus), null, false);

      // DeviceConnected is raised right after this subscription, usually before any characteristic
      // has been found, so IsValid may still be false for its handlers.
      device.DiscoverServices().Subscribe(
        service => ServiceDiscovered(service),
        error => LogError(error, "DeviceConnected"));

      OnDeviceConnected();
      m_DeviceConnectedCalled = true;
    }

    private void Characteristic_DataReceived(CharacteristicGattResult result)
    {
      // Each notification is decoded on its own, so a multi-byte character split across two
      // notifications decodes as replacement characters.
      var data = Encoding.UTF8.GetString(result.Data);
      OnDataReceived(data);
    }

    private void DiscoverCharacteristics_Completed(IGattService service)
    {
      TraceX.WriteInfo("DiscoverCharacteristics_Completed ",
        "BluetoothConnector", string.Format("Service: {0} D:{1}", service.Uuid, service.Device.Uuid), null, false);
    }

    private void Characteristics_Discovered(IGattCharacteristic characteristic)
    {
      TraceX.WriteInfo("Characteristics_Discovered ",
        "BluetoothConnector", string.Format("{0}, {1} {2}", characteristic.Uuid,
        characteristic.Service.Uuid, characteristic.Service.Device.Uuid), null, false);

      // Any other characteristic is only traced, and a repeated match replaces the stored
      // characteristic.
      if (characteristic.Uuid == BluetoothConnector.GuidCharacteristicTx)
      {
        TraceX.WriteInfo("Characteristics_Discovered Sende Characteristic gefunden", "BluetoothConnector", null, null, false);
        SendCharacteristic = characteristic;
        CheckAndActivate();
      }
      else if (characteristic.Uuid == BluetoothConnector.GuidCharacteristicRx)
      {
        TraceX.WriteInfo("Characteristics_Discovered Lese Characteristic gefunden", "BluetoothConnector", null, null, false);
        ReceivedCharacteristic = characteristic;
        CheckAndActivate();
      }
    }

    public class DataReceivedEventArgs : EventArgs
    {
      public BluetoothHelperDevice Device { get; set; }
      public string Data { get; private set; }

      /// <summary>
      /// Data can only be set through this constructor.
      /// </summary>
      public DataReceivedEventArgs(string _Data)
      {
        Data = _Data;
      }
    }
  }
}
