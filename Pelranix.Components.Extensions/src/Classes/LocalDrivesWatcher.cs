/*
 * Polls the machine's drives at a fixed interval on a thread-pool task and raises events when a
 * removable or RAM drive appears or disappears. Each pass compares the root paths found now with
 * those from the previous pass, then waits for the interval or for the token. Polling starts in
 * the constructor and runs until the token is cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Pelranix.Components.Extensions.Classes
{
    public class LocalDrivesWatcher
    {
        /// <summary>
        /// Holds the roots seen on the previous pass; it starts empty, so the first pass reports
        /// every ready removable or RAM drive as new.
        /// </summary>
        private List<String> m_CurrentRoots = new List<string>();
        private CancellationToken m_CancelToken;
        private TimeSpan m_TaskIntervall;

        /// <summary>
        /// Both events are raised on the polling thread, and handlers attached after the
        /// constructor returns can miss the events of the first pass.
        /// </summary>
        public event EventHandler<NewDriveDetectedEventArgs> NewDriveDetected;

        protected void OnNewDriveDetected(String _RootDirectory)
        {
            if (NewDriveDetected != null) NewDriveDetected(this, new NewDriveDetectedEventArgs(_RootDirectory));
        }

        public class NewDriveDetectedEventArgs : EventArgs
        {
            public String RootDirectory { get; private set; }
            public NewDriveDetectedEventArgs(String _RootDirectory) { RootDirectory = _RootDirectory; }
        }

        public event EventHandler<DriveRemovedDetectedEventArgs> DriveRemovedDetected;

        protected void OnDriveRemovedDetected(String _RootDirectory)
        {
            if (DriveRemovedDetected != null) DriveRemovedDetected(this, new DriveRemovedDetectedEventArgs(_RootDirectory));
        }

        public class DriveRemovedDetectedEventArgs : EventArgs
        {
            public String RootDirectory { get; private set; }
            public DriveRemovedDetectedEventArgs(String _RootDirectory) { RootDirectory = _RootDirectory; }
        }

        public LocalDrivesWatcher(TimeSpan taskIntervall, CancellationToken cancelToken)
        {
            m_TaskIntervall = taskIntervall;
            m_CancelToken = cancelToken;
            StartDriveDetectionTask();
        }

        private void StartDriveDetectionTask() 
        {
            Task.Run(() => DriveDetectionTask());
        }

        /// <summary>
        /// This is async void. The cancelled Task.Delay is swallowed by ContinueWith, so
        /// cancellation ends the loop instead of escaping this method.
        /// </summary>
        private async void DriveDetectionTask()
        {
            // The body runs at least once, even if the token is already cancelled when polling
            // starts.
            do
            {
                DriveInfo[] Drives = DriveInfo.GetDrives();
                List<String> LocalDriveRoots = new List<string>();
                foreach (DriveInfo Drive in Drives)
                {
                    // A drive that stops being ready, such as an emptied disc drive, drops out of
                    // the list and is reported as removed.
                    if (Drive.IsReady) // nicht ready bei leerem CD/DVD
                    {
                        if (Drive.DriveType == DriveType.Removable || Drive.DriveType == DriveType.Ram)
                        {
                            LocalDriveRoots.Add(Drive.RootDirectory.FullName);
                            if (!m_CurrentRoots.Contains(Drive.RootDirectory.FullName))
                            {
                                OnNewDriveDetected(Drive.RootDirectory.FullName);
                            }
                        }
                    }
                }

                foreach (String Root in m_CurrentRoots)
                {
                    if (!LocalDriveRoots.Contains(Root)) OnDriveRemovedDetected(Root);
                }
                // The list is replaced rather than edited, and only after the removal loop, so
                // that loop never enumerates a list that is being changed.
                m_CurrentRoots = LocalDriveRoots;
                await System.Threading.Tasks.Task.Delay(m_TaskIntervall, m_CancelToken).ContinueWith(t => { });
            } while (!m_CancelToken.IsCancellationRequested);
        }
    }
}
