/*
 * Defines, as static instances, the Bluetooth Low Energy characteristics of the BL652 module, each
 * with its UUID. ServiceName groups the characteristics into GPIO, Temperature, Battery, VSP and
 * RF Stats. Flags mark each characteristic as readable, updatable or writable.
 */
using System;

namespace Bravelio.Applications.Zalridex.Models
{
    /// <summary>
    /// The ids are TargetServices and Target-Characteristics of the BL652 module
    /// </summary>
    public static class BLE_BL652_Profile
    {
        // GPIO
        public static DeviceCharacteristic InputState = new DeviceCharacteristic() { Name = "Input State", Uuid = new Guid("3347AAA3-FB94-11E2-A8E4-F23C91AEC05E"), ServiceName = "GPIO", CanRead = true, CanUpdate = true, CanWrite = false };
        /// <summary>
        /// Of the two GPIO entries, this one is writable and has CanUpdate set to false; Input
        /// State is read-only with CanUpdate set to true.
        /// </summary>
        public static DeviceCharacteristic OutputState = new DeviceCharacteristic() { Name = "Output State", Uuid = new Guid("3347AAA4-FB94-11E2-A8E4-F23C91AEC05E"), ServiceName = "GPIO", CanRead = true, CanUpdate = false, CanWrite = true };

        // Temperature
        public static DeviceCharacteristic TempSensorData = new DeviceCharacteristic() { Name = "Temp Sensor Enable", Uuid = new Guid("3347AAC1-FB94-11E2-A8E4-F23C91AEC05E"), ServiceName = "Temperature", CanRead = true, CanUpdate = true, CanWrite = false };

        // Battery
        public static DeviceCharacteristic BatteryData = new DeviceCharacteristic() { Name = "Battery Data", Uuid = new Guid("3347AAF1-FB94-11E2-A8E4-F23C91AEC05E"), ServiceName = "Battery", CanRead = true, CanUpdate = true, CanWrite = false };

        // VSP
        public static DeviceCharacteristic VspTxData = new DeviceCharacteristic() { Name = "VSP TX Data", Uuid = new Guid("569A2001-B87F-490C-92CB-11BA5EA5167C"), ServiceName = "VSP", CanRead = true, CanUpdate = false, CanWrite = true };
        /// <summary>
        /// The two VSP characteristics share a UUID base and differ only in the last digit of the
        /// first group. RX has CanUpdate set and is not writable, while TX is writable without
        /// CanUpdate.
        /// </summary>
        public static DeviceCharacteristic VspRxData = new DeviceCharacteristic() { Name = "VSP RX Data", Uuid = new Guid("569A2000-B87F-490C-92CB-11BA5EA5167C"), ServiceName = "VSP", CanRead = true, CanUpdate = true, CanWrite = false };

        // Custom RF Stats
        public static DeviceCharacteristic ModuleRssi = new DeviceCharacteristic() { Name = "Module Rssi", Uuid = new Guid("3347AAB1-FB94-11E2-A8E4-F23C91AEC05E"), ServiceName = "RF Stats", CanRead = true, CanUpdate = true, CanWrite = false };
        /// <summary>
        /// Both RF Stats entries have the same flags: readable and updatable, but not writable.
        /// </summary>
        public static DeviceCharacteristic PacketID = new DeviceCharacteristic() { Name = "Packet ID", Uuid = new Guid("3347AAB2-FB94-11E2-A8E4-F23C91AEC05E"), ServiceName = "RF Stats", CanRead = true, CanUpdate = true, CanWrite = false };
    }
}
