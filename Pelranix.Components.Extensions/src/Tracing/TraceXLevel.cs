/*
 * Trace levels with explicit values rising from Debug at 1 to None at 100, so levels compare
 * numerically.
 */
using global::System;

namespace Pelranix.Components.Extensions.Tracing
{
    public enum TraceXLevel
    {
        Debug = 1,
        Verbose = 2,
        Informational = 10,
        Important     = 20,
        Warning       = 30,
        HandledException = 49,
        Exception = 50,
        None = 100
    }
}
