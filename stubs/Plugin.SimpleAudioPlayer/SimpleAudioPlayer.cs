// Stand-in for Xam.Plugin.SimpleAudioPlayer: a plain player. Load keeps the stream, Play prints it
// and raises PlaybackEnded after a short play time, Stop stops.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.SimpleAudioPlayer
{
	public interface ISimpleAudioPlayer
	{
		event EventHandler PlaybackEnded;
		void Load(Stream audioStream);
		void Play();
		void Stop();
	}

	public static class CrossSimpleAudioPlayer
	{
		public static ISimpleAudioPlayer CreateSimpleAudioPlayer()
		{
			return new SimpleAudioPlayer();
		}
	}

	internal class SimpleAudioPlayer : ISimpleAudioPlayer
	{
		/// <summary>How long one play lasts.</summary>
		private static readonly TimeSpan s_PlayTime = TimeSpan.FromMilliseconds(300);
		private readonly object m_Lock = new object();
		private Stream m_Stream;
		private int m_PlayNumber;
		private bool m_Playing;

		public event EventHandler PlaybackEnded;

		public void Load(Stream audioStream)
		{
			m_Stream = audioStream;
		}

		public void Play()
		{
			int playNumber;
			lock (m_Lock)
			{
				playNumber = ++m_PlayNumber;
				m_Playing = true;
			}
			Console.WriteLine($"[Sound] play {m_Stream?.Length ?? 0} bytes");
			Task.Delay(s_PlayTime).ContinueWith(_ =>
			{
				lock (m_Lock)
				{
					// A Stop or a new Play since then ends this play without an event.
					if (playNumber != m_PlayNumber)
						return;
					m_Playing = false;
				}
				PlaybackEnded?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Stop()
		{
			lock (m_Lock)
			{
				m_PlayNumber++;
				if (!m_Playing)
					return;
				m_Playing = false;
			}
			Console.WriteLine("[Sound] stop");
		}
	}
}
