using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Helpers
{
	/// <summary>
	/// Prüft ein bestimmtes Item vom Typ T auf eine bestimmte Art,
	/// mit einer bestimmten ignore-Zeit.
	/// </summary>
	public class IntervallCheck : IntervallCheck<object>{}
}
