/*
 * Event data for a user-facing message: a title, a main instruction, body content and a
 * TraceXLevel level. The constructor sets all four, and each stays settable afterwards.
 */
using System;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Events
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string title, string mainInstruction, string content, TraceXLevel level)
        {
            Title = title;
            MainInstruction = mainInstruction;
            Content = content;
            Level = level;
        }

        public string Title { get; set; }

        public string MainInstruction { get; set; }

        public string Content { get; set; }

        public TraceXLevel Level { get; set; }
    }
}
