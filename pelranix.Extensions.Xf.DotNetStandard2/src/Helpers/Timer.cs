/*
 * Runs a repeating callback on the Xamarin.Forms device timer and passes each run on as two
 * events, Tick and Tick2. Timer holds at most one TimerHolder at a time. Start throws away the
 * current holder and creates a new one. A holder keeps firing until its Stop flag makes the
 * device-timer callback return false.
 */
using System;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Helpers
{
	public class Timer
	{
		private TimerHolder m_Timer;
		private TimeSpan m_Interval;
		private Action m_CallBack;
		public TimeSpan Interval
		{
			get
			{
				return m_Interval;
			}
			set
			{
				// If the timer is running, changing the interval restarts it with a fresh holder,
				// so the next tick comes a full new interval later.
				m_Interval = value;
				if (this.Enabled)
				{
					this.Start();
				}
			}
		}

		private Action CallBack
		{
			get
			{
				return m_CallBack;
			}
			set
			{
				m_CallBack = value;
				if (this.Enabled)
				{
					this.Start();
				}
			}
		}

		public event EventHandler<EventArgs> Tick;
		protected void OnTick()
		{
			if (Tick != null)
			{
				Tick(this, new EventArgs());
			}
		}

		public class Tick2EventArgs : EventArgs
		{
			public Timer Timer { get; private set; }
			public Tick2EventArgs(Timer _Timer)
			{
				this.Timer = _Timer;
			}
		}
        
		public event EventHandler<Timer.Tick2EventArgs> Tick2;
		protected void OnTick2(Timer _Timer)
		{
			if (Tick2 != null)
			{
				Tick2(this, new Timer.Tick2EventArgs(_Timer));
			}
		}

		public Timer()
		{
			// At this point m_Timer is still null, so Enabled is false and the setter does not
			// start the timer.
			this.CallBack = TimeHolderCallback;
		}

		public bool Enabled
		{
			get
			{
				return this.m_Timer != null;
			}
		}
		public void Start()
		{
			// Stopping first keeps at most one live holder; otherwise the old device timer would
			// go on firing alongside the new one.
			this.Stop();
			m_Timer = new TimerHolder(this.Interval, this.CallBack);
		}

		public void Stop()
		{
			if (m_Timer != null)
			{
				m_Timer.Stop();
				m_Timer = null;
			}
		}

		private void TimeHolderCallback()
		{
			this.OnTick();
			this.OnTick2(this);
		}
	}

	class TimerHolder
	{
		public bool Enabled
		{
			get;
			set;
		}
        /// <summary>
        /// The lambda captures this holder's own Enabled flag, so stopping an old holder never
        /// affects a newer one.
        /// </summary>
        public TimerHolder(TimeSpan interval, Action callBack)
		{
			Enabled = true;

            Device.StartTimer(interval, () =>
            {
                if (Enabled)
                {
                    callBack();
                }
                // Returning false ends the device timer. After Stop, the next scheduled run skips
                // the callback and ends it.
                return Enabled;
            });
		}

		public void Stop()
		{
			Enabled = false;
		}
	}
}
