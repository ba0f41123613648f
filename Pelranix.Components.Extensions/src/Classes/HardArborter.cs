/*
 * Runs an asynchronous worker on its own task and stops it in two stages. First comes a
 * cooperative cancel; if the worker has not finished in time, the thread running it is aborted.
 * The worker gets a linked token that trips when the caller's token, the internal cancel source or
 * the abort source is cancelled. StartTask launches the worker, and CancelAndAbortWorkerTaskAsync
 * waits on the two events that RunWorker sets when it ends. StartTask can be called again after a
 * stop; it rebuilds the sources first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelranix.Components.Extensions.Classes
{
    public class HardArborter : IDisposable
    {
        private bool m_IsDisposed;
        private CancellationTokenSource m_Aborter;
        private CancellationTokenSource m_Canceler;
        private CancellationTokenSource m_Linked;
        /// <summary>
        /// Ties the caller's token to m_Canceler, so a cancel from outside takes the same path as
        /// an internal one.
        /// </summary>
        private CancellationTokenRegistration m_CancellationTokenRegistration;
        private CancellationToken m_CancellationToken;
        private readonly TaskCreationOptions m_CreationOptions;
        private readonly Func<CancellationToken, Task> m_Action;
        private ManualResetEvent m_WasAborted;
        private ManualResetEvent m_TaskFinished;
        private readonly string m_TaskName;

        public CancellationToken CancellationTokenLinked => m_Linked.Token;

        public HardArborter(string taskName, Func<CancellationToken, Task> action, CancellationToken cancellationToken, TaskCreationOptions creationOptions)
        {
            m_TaskName = taskName;
            m_Action = action;
            m_CancellationToken = cancellationToken;
            m_CreationOptions = creationOptions;

            InitializeThings();
        }

        private void InitializeThings()
        {
            m_WasAborted = new ManualResetEvent(false);
            m_TaskFinished = new ManualResetEvent(false);
            m_Aborter = new CancellationTokenSource();
            m_Canceler = new CancellationTokenSource();

            m_CancellationTokenRegistration = m_CancellationToken.Register(m_Canceler.Cancel);
            // The linked source is rebuilt together with the other two, because a cancelled source
            // cannot be reset.
            m_Linked = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationToken, m_Aborter.Token, m_Canceler.Token);
        }

        public Task CancelAndAbortWorkerTaskAsync(TimeSpan abortInterval)
        {
            return Task.Run(() =>
            {
                Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Informational, Tracing.TraceCategory.Extensions_HardArborter, "CancelAndAbortWorkerTask called in task.run", m_TaskName);
                try
                {
                    m_Canceler.Cancel();
                    // Waiting is bounded by about two abortInterval spans in all: one for a
                    // cooperative finish, and one after the abort.
                    if (!m_TaskFinished.WaitOne(abortInterval))
                    {
                        Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Warning, Tracing.TraceCategory.Extensions_HardArborter, "CancelAndAbortWorkerTask: Abort wird aufgerufen", m_TaskName);
                        // Cancelling the abort source runs the callback registered in RunWorker,
                        // which aborts the worker's thread.
                        m_Aborter.Cancel();
                        m_WasAborted.WaitOne(abortInterval);
                    }
                }
                catch (Exception ex)
                {
                    Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.HandledException, Tracing.TraceCategory.Extensions_HardArborter, "HandledException bei CancelAndAbortWorkerTask", m_TaskName, ex);
                }
                Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Informational, Tracing.TraceCategory.Extensions_HardArborter, "CancelAndAbortWorkerTask finished", m_TaskName);
            });
        }

        public Task StartTask()
        {
            // Both events are cleared so that the waits in CancelAndAbortWorkerTaskAsync refer to
            // this run.
            m_WasAborted.Reset();
            m_TaskFinished.Reset();
            // After an earlier cancel or abort the sources are made anew for the restart; an
            // externally cancelled token still keeps the worker from running.
            if (m_Linked.IsCancellationRequested && !m_CancellationToken.IsCancellationRequested)
            {
                m_CancellationTokenRegistration.Dispose();
                m_Linked.Dispose();
                m_Canceler.Dispose();
                m_Aborter.Dispose();
                InitializeThings();
            }
            // If the caller's token is already cancelled, the linked token is too; the task then
            // ends as Canceled without RunWorker running, and the events stay unset.
            Task task = new Task(RunWorker, m_Linked.Token, m_CreationOptions);
            task.Start();
            return task;
        }

        public void Dispose()
        {
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
                // This must be the last call: afterwards the sources are null, so
                // CancellationTokenLinked and StartTask can no longer be used; the two events are
                // not touched here.
                m_CancellationTokenRegistration.Dispose();

                m_Linked.Dispose();
                m_Linked = null;
                m_Canceler.Dispose();
                m_Canceler = null;
                m_Aborter.Dispose();
                m_Aborter = null;
            }
        }

        private void RunWorker()
        {
            try
            {
                // The method group captures the worker's own thread when the registration is made,
                // so an abort requested from another thread targets this thread.
                CancellationTokenRegistration registration = m_Aborter.Token.Register(Thread.CurrentThread.Abort);
                try
                {
                    // The returned Task is waited for on this thread, so completion is signalled
                    // only when the asynchronous work has ended, and its faults reach the catches.
                    m_Action.Invoke(m_Linked.Token).GetAwaiter().GetResult();
                }
                finally
                {
                    // Disposing the registration once the action ends keeps a later abort request
                    // from reaching this thread after the worker is done.
                    registration.Dispose();
                }
            }
            catch (ThreadAbortException ex2)
            {
                Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Warning, Tracing.TraceCategory.Extensions_HardArborter, "ThreadAbortException bei StartTask.Task", m_TaskName, ex2);
            }
            catch (TaskCanceledException ex3)
            {
                // A TaskCanceledException is logged and swallowed, so the returned task completes
                // normally instead of faulting.
                Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.Warning, Tracing.TraceCategory.Extensions_HardArborter, "TaskCanceledException bei StartTask.Task", m_TaskName, ex3);
            }
            catch (Exception ex)
            {
                Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.HandledException, Tracing.TraceCategory.Extensions_HardArborter, "HandledException bei StartTask.Task", m_TaskName, ex);
                // The task returned by StartTask faults with it, so its caller learns of it.
                throw;
            }
            finally
            {
                // Set on every exit path (normal, cancelled, aborted or faulted); this is what
                // ends the waits in CancelAndAbortWorkerTaskAsync.
                m_WasAborted.Set();
                m_TaskFinished.Set();
            }
        }
    }
}
