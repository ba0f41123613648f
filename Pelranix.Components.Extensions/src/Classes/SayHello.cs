/*
 * Writes one trace line; calling it makes the runtime load this assembly.
 */
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Classes
{
    public class SayHello
    {
        public static void LoadAssembly()
        {
            TraceX.WriteLine(TraceXLevel.Important, "SayHello", "Extensions.DotNetStandard2.Loadassembly");
        }
    }
}
