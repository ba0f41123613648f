/*
 * Lists the device kinds, with Unknown as the default.
 */
namespace Bravelio.Applications.Zalridex.Data.Enumerations {
	public enum DeviceType {
		Unknown = 0,
		LowBro,
		Tab
	}
}
