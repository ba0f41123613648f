/*
 * Lists the channels through which a device can be reached.
 */
namespace Bravelio.Applications.Zalridex.Data.Enumerations {
	public enum DeviceSource {
		Unknown = 0,
		Web,
		Bluetooth
	}
}
