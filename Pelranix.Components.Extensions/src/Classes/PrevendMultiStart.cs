/*
 * Detects whether another process already holds a named mutex built from the application name, and
 * takes the mutex itself when it is free. The check runs once, in the constructor; Dispose
 * releases the mutex only if this instance took it.
 */
using System;
using System.Threading;

namespace Pelranix.Components.Extensions.Classes
{
    public class PrevendMultiStart : IDisposable
    {
        private string m_ApplicationName;
        private Mutex m_MultiStartPreventMutex;
        private Boolean m_OtherInstanceRunning;
        
        public Boolean OtherInstanceRunning => m_OtherInstanceRunning;

        public PrevendMultiStart(String applicationName)
        {
            m_ApplicationName = applicationName;
            m_OtherInstanceRunning = CheckIfOtherInstanceRunning();
        }

        private Boolean CheckIfOtherInstanceRunning()
        {
            // Guards against a second attempt to acquire the mutex on the same instance.
            if (m_MultiStartPreventMutex != null) throw new Exception("m_MultiStartPreventMutex is not null");

            String MultiStartPreventMutexName = m_ApplicationName + ".MultiStartPrevent";
            m_MultiStartPreventMutex = new Mutex(false, MultiStartPreventMutexName);

            try
            {
                // anderer Prozess schon gestartet      -> return True
                // kein anderer Prozess schon gestartet -> return False
                return !m_MultiStartPreventMutex.WaitOne(0, true);
            }
            catch (AbandonedMutexException ex)
            {
                // An abandoned mutex means its last owner ended without releasing it; this thread
                // now owns it, so it is treated as free and later released by Dispose.
                Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Exception, Tracing.TraceCategory.Extensions_PrevendMultiStart, "OtherInstanceRunning found an abondend mutex. No action needed", ex);
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure is taken to mean another instance is running, which also means
                // Dispose will not try to release the mutex.
                Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Exception, Tracing.TraceCategory.Extensions_PrevendMultiStart, "OtherInstanceRunning m_MultiStartPreventMutex.WaitOne throw exception", ex);
                return true;
            }
        }

        private void ReleaseMultiStartPreventMutex()
        {
            if (!m_OtherInstanceRunning && m_MultiStartPreventMutex != null)
            {
                try
                {
                    Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Important, Tracing.TraceCategory.Extensions_PrevendMultiStart, "ReleaseMultiStartPreventMutex m_MultiStartPreventMutex.ReleaseMutex()");
                    // ReleaseMutex throws unless it is called on the thread that acquired the
                    // mutex, so Dispose belongs on the constructing thread; a failure is only
                    // logged.
                    m_MultiStartPreventMutex.ReleaseMutex();
                    // Marking the mutex as no longer owned keeps a repeated Dispose from releasing
                    // it twice.
                    m_OtherInstanceRunning = true;
                }
                catch (Exception ex)
                {
                    Tracing.TraceX.WriteLine(Tracing.TraceXLevel.Exception, "ReleaseMultiStartPreventMutex m_MultiStartPreventMutex.ReleaseMutex() Exception", ex);
                }
            }
        }

        public void Dispose()
        {
            ReleaseMultiStartPreventMutex();
            m_MultiStartPreventMutex?.Dispose();
        }
    }
}
