// Stand-in for the grills the Plugin.BluetoothLE adapter finds: each grill offers the grill service
// with its TX (the app writes) and RX (notifications to the app) characteristics and answers the
// app's text lines from its own state. StandInGrills is the control the host uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;

namespace Plugin.BluetoothLE
{
	public static class StandInGrills
	{
		private static StandInGrill[] s_Grills = new StandInGrill[0];

		public static IReadOnlyList<StandInGrill> All => s_Grills;

		/// <summary>A line a grill received from the app (CR LF removed).</summary>
		public static event Action<StandInGrill, string> LineReceived;
		/// <summary>A line a grill sent to the app (without its CR LF).</summary>
		public static event Action<StandInGrill, string> LineSent;

		/// <summary>Replaces the grills by grills 1..count, all in range; the old ones leave the range.</summary>
		public static void Create(int count)
		{
			foreach (var grill in s_Grills)
				grill.InRange = false;
			s_Grills = Enumerable.Range(1, count).Select(i => new StandInGrill(i)).ToArray();
		}

		/// <summary>The grill with this index (1..count), or null.</summary>
		public static StandInGrill Get(int index) => s_Grills.FirstOrDefault(g => g.Index == index);

		internal static void OnLine(StandInGrill grill, string line, bool received) => (received ? LineReceived : LineSent)?.Invoke(grill, line);
	}

	public class StandInGrill : IDevice
	{
		public static readonly Guid ServiceUuid = new Guid("569a1101-b87f-490c-92cb-11ba5ea5167c");
		public static readonly Guid TxUuid = new Guid("569A2001-B87F-490C-92CB-11BA5EA5167C");
		public static readonly Guid RxUuid = new Guid("569A2000-B87F-490C-92CB-11BA5EA5167C");

		private readonly object m_Lock = new object();
		private readonly Subject<IDevice> m_Connected = new Subject<IDevice>();
		private readonly Subject<IDevice> m_Disconnected = new Subject<IDevice>();
		private readonly List<string> m_Received = new List<string>();
		private readonly List<string> m_Sent = new List<string>();
		// Notifications of the current connection: a new connection gets new ones, so characteristics
		// found on an earlier connection hear nothing more.
		private Subject<CharacteristicGattResult> m_Notifications;
		private string m_Buffer = "";
		private bool m_InRange = true;

		internal StandInGrill(int index)
		{
			Index = index;
			Uuid = new Guid($"b652f920-0000-4000-8000-{index:D12}");
			Name = $"BL652-F92 Grill {index}";
		}

		public int Index { get; }
		public Guid Uuid { get; }
		public string Name { get; }
		public int Nominal { get; set; } = 80;
		public int Current { get; set; } = 25;
		/// <summary>Core (meat probe) temperature; -20 means no probe.</summary>
		public int Core { get; set; } = -20;
		public bool SwitchedOn { get; set; } = true;
		public ConnectionStatus Status { get; private set; }
		public PairingStatus PairingStatus => PairingStatus.NotPaired;

		/// <summary>Out of range a grill disconnects, answers nothing and is not found by a scan.</summary>
		public bool InRange
		{
			get => m_InRange;
			set
			{
				m_InRange = value;
				if (!value)
					CancelConnection();
			}
		}

		/// <summary>The lines received from the app, oldest first.</summary>
		public string[] Received { get { lock (m_Lock) return m_Received.ToArray(); } }
		/// <summary>The lines sent to the app, oldest first.</summary>
		public string[] Sent { get { lock (m_Lock) return m_Sent.ToArray(); } }

		public void Connect(ConnectionConfig config)
		{
			lock (m_Lock)
			{
				if (!m_InRange || Status == ConnectionStatus.Connected)
					return;
				Status = ConnectionStatus.Connected;
				m_Notifications = new Subject<CharacteristicGattResult>();
				m_Buffer = "";
			}
			m_Connected.OnNext(this);
		}

		public void CancelConnection()
		{
			lock (m_Lock)
			{
				if (Status != ConnectionStatus.Connected)
					return;
				Status = ConnectionStatus.Disconnected;
			}
			m_Disconnected.OnNext(this);
		}

		public IObservable<IDevice> WhenConnected() => m_Connected.AsObservable();
		public IObservable<IDevice> WhenDisconnected() => m_Disconnected.AsObservable();
		public bool IsConnected() => Status == ConnectionStatus.Connected;

		public IObservable<IGattService> DiscoverServices()
		{
			lock (m_Lock)
				return IsConnected() ? Observable.Return<IGattService>(new GattService(this, m_Notifications)) : Observable.Empty<IGattService>();
		}

		/// <summary>Takes the text the app wrote; each complete line gets its answer on RX.</summary>
		internal void Receive(byte[] data)
		{
			lock (m_Lock)
			{
				if (!IsConnected())
					return;
				m_Buffer += Encoding.UTF8.GetString(data);
				int end;
				while ((end = m_Buffer.IndexOf('\n')) >= 0)
				{
					var line = m_Buffer.Substring(0, end).Trim();
					m_Buffer = m_Buffer.Substring(end + 1);
					if (line.Length == 0)
						continue;
					m_Received.Add(line);
					StandInGrills.OnLine(this, line, true);
					var answer = Answer(line);
					if (answer != null)
					{
						m_Sent.Add(answer);
						StandInGrills.OnLine(this, answer, false);
						m_Notifications.OnNext(new CharacteristicGattResult(Encoding.UTF8.GetBytes(answer + "\r\n")));
					}
				}
			}
		}

		private string Answer(string line)
		{
			switch (line.Substring(0, Math.Min(2, line.Length)))
			{
				case "GS": return "gs" + Nominal;
				case "GT": return "gt" + Current;
				case "GK": return "gk" + Core;
				case "SS":
					if (int.TryParse(line.Substring(2), out var nominal))
						Nominal = nominal;
					break;
				case "ON": SwitchedOn = true; break;
				case "OF": SwitchedOn = false; break;
			}
			return null;
		}

		private class GattService : IGattService
		{
			private readonly Subject<CharacteristicGattResult> m_Notifications;

			public GattService(StandInGrill grill, Subject<CharacteristicGattResult> notifications)
			{
				Device = grill;
				m_Notifications = notifications;
			}

			public Guid Uuid => ServiceUuid;
			public IDevice Device { get; }

			public IObservable<IGattCharacteristic> DiscoverCharacteristics() =>
				new IGattCharacteristic[] { new GattCharacteristic(this, TxUuid), new GattCharacteristic(this, RxUuid) }.ToObservable();

			private class GattCharacteristic : IGattCharacteristic
			{
				public GattCharacteristic(GattService service, Guid uuid)
				{
					Service = service;
					Uuid = uuid;
				}

				public Guid Uuid { get; }
				public IGattService Service { get; }

				public IObservable<CharacteristicGattResult> Write(byte[] value) => Observable.Defer(() =>
				{
					((StandInGrill)Service.Device).Receive(value);
					return Observable.Return(new CharacteristicGattResult(value));
				});

				public IObservable<CharacteristicGattResult> EnableNotifications(bool useIndicationsIfAvailable) => Observable.Return(new CharacteristicGattResult(null));
				public IObservable<CharacteristicGattResult> DisableNotifications() => Observable.Return(new CharacteristicGattResult(null));
				public IObservable<CharacteristicGattResult> WhenNotificationReceived() => ((GattService)Service).m_Notifications.AsObservable();
			}
		}
	}
}
