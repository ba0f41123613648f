using System;
using System.Threading;
using System.Threading.Tasks;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Helpers
{
    public class TaskHelper
    {
        /// <summary>
        /// Eine schlichtes Delay einer Aufgabe, welches auf cancellationToken vernünftig reagiert und somit in die Builtin CancellationExeception-Case Ablauf passt
        /// </summary>
        /// <param name="millisecondsDelay"></param>
        /// <param name="cancellationToken"></param>
        public static void Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {

            try
            {
                Task.Delay(millisecondsDelay, cancellationToken)
                    .Wait(cancellationToken);
            }
            catch(Exception ex)
            {
                TraceX.WriteLine2(
                                          TraceXLevel.HandledException, TraceCategory.Extensions_TaskHelper,

                                              "HandledException in TaskHelper.Delay. Wahrscheinlich wurde die Aufgabe über cancellationToken abgebrochen?" ,

                                              null,
                                              ex
                                              );

            }
        }
    }
}
