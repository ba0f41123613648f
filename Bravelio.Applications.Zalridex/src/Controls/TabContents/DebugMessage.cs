/*
 * Pairs a message string with a DateTime timestamp in a plain settable data holder.
 */
using System;

namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
	public class DebugMessage
	{
		public string Message { get; set; }
		public DateTime TimeStamp { get; set; }
	}
}
