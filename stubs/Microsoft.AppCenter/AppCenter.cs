// Stand-in for Microsoft AppCenter (AppCenter, Analytics, Crashes): prints what it is given to the
// console and keeps it in lists that tests can read.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		/// <summary>
		/// The app secret is ignored and nothing is sent, unlike AppCenter, which starts its
		/// services against that secret.
		/// </summary>
		public static void Start(string appSecret, params Type[] services)
		{
			Console.WriteLine($"[AppCenter] start {string.Join(", ", services.Select(s => s.Name))}");
		}
	}
}

namespace Microsoft.AppCenter.Analytics
{
	public record TrackedEvent(string Name, IDictionary<string, string> Properties);

	public static class Analytics
	{
		/// <summary>Every event received, oldest first.</summary>
		public static ConcurrentQueue<TrackedEvent> Events { get; } = new ConcurrentQueue<TrackedEvent>();

		public static void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
			Events.Enqueue(new TrackedEvent(name, properties));
			Console.WriteLine($"[AppCenter] event {name}{Crashes.Crashes.Format(properties)}");
		}
	}
}

namespace Microsoft.AppCenter.Crashes
{
	public class ErrorReport
	{
	}

	public class ErrorAttachmentLog
	{
		public string Text { get; private set; }
		public string FileName { get; private set; }

		public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
		{
			return new ErrorAttachmentLog { Text = text, FileName = fileName };
		}
	}

	public record TrackedError(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments);

	public static class Crashes
	{
		/// <summary>Every error received, oldest first, with the attachments GetErrorAttachments gave for it.</summary>
		public static ConcurrentQueue<TrackedError> Errors { get; } = new ConcurrentQueue<TrackedError>();

		public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

		public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
		{
			// Unlike Crashes, which calls GetErrorAttachments for crash reports, this stub calls
			// it on each TrackError, with an empty ErrorReport.
			var attachments = GetErrorAttachments?.Invoke(new ErrorReport())?.ToArray() ?? new ErrorAttachmentLog[0];
			Errors.Enqueue(new TrackedError(exception, properties, attachments));
			Console.WriteLine($"[AppCenter] error {exception?.GetType().Name}: {exception?.Message}{Format(properties)}"
				+ string.Concat(attachments.Select(a => $" [{a.FileName}: {a.Text}]")));
		}

		internal static string Format(IDictionary<string, string> properties)
		{
			return properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
		}
	}
}
