/*
 * Event data for a progress report: a message, a TraceXLevel level, and current, minimum and
 * maximum values. The constructor sets every property, and any of the three numbers may be null.
 */
using System;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Events
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string message, int? currentValue, int? min, int? max, TraceXLevel level)
        {
            Min = min;
            Max = max;
            CurrentValue = currentValue;
            Message = message;
            Level = level;
        }

        public int? Min { get; set; }

        public int? Max { get; set; }

        public int? CurrentValue { get; set; }

        public string Message { get; set; }

        public TraceXLevel Level { get; set; }
    }
}
