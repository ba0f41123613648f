// Stand-in for Plugin.BluetoothLE: the adapter (always powered on) and the types the app names.
// The devices it finds are the stand-in grills of StandInGrills.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.BluetoothLE
{
	/// <summary>
	/// The plugin's AdapterStatus has more values, such as Unsupported; this stub has only these
	/// two.
	/// </summary>
	public enum AdapterStatus { PoweredOff, PoweredOn }
	public enum ConnectionStatus { Disconnected, Connected }
	public enum PairingStatus { NotPaired }

	public static class CrossBleAdapter
	{
		public static BleAdapter Current { get; } = new BleAdapter();
	}

	public class BleAdapter
	{
		/// <summary>How long a scan runs before it completes.</summary>
		private static readonly TimeSpan s_ScanTime = TimeSpan.FromSeconds(1);
		private CancellationTokenSource m_Stop = new CancellationTokenSource();

		public IObservable<AdapterStatus> WhenStatusChanged() => Observable.Return(AdapterStatus.PoweredOn);

		/// <summary>Reports each grill in range, then completes after a second.</summary>
		public IObservable<IScanResult> Scan()
		{
			var stop = m_Stop.Token;
			return Observable.Create<IScanResult>(observer =>
			{
				Task.Run(async () =>
				{
					foreach (var grill in StandInGrills.All.Where(g => g.InRange && !stop.IsCancellationRequested))
						observer.OnNext(new ScanResult { Device = grill, AdvertisementData = new AdvertisementData { LocalName = grill.Name, ServiceUuids = new[] { StandInGrill.ServiceUuid } } });
					await Task.Delay(s_ScanTime);
					if (!stop.IsCancellationRequested)
						observer.OnCompleted();
				});
				// Disposing the subscription stops nothing here; only StopScan does, while the
				// plugin's scan stops once its subscription is disposed.
				return Disposable.Empty;
			});
		}

		/// <summary>Ends the running scans: they report nothing more and do not complete.</summary>
		public void StopScan()
		{
			m_Stop.Cancel();
			m_Stop = new CancellationTokenSource();
		}
	}

	public interface IScanResult
	{
		IDevice Device { get; }
		AdvertisementData AdvertisementData { get; }
	}

	internal class ScanResult : IScanResult
	{
		public IDevice Device { get; set; }
		public AdvertisementData AdvertisementData { get; set; }
	}

	public class AdvertisementData
	{
		public string LocalName { get; set; }
		public byte[] ManufacturerData { get; set; }
		public IEnumerable<byte[]> ServiceData { get; set; }
		public Guid[] ServiceUuids { get; set; }
	}

	public class ConnectionConfig
	{
	}

	public interface IDevice
	{
		Guid Uuid { get; }
		string Name { get; }
		ConnectionStatus Status { get; }
		PairingStatus PairingStatus { get; }
		void Connect(ConnectionConfig config);
		IObservable<IDevice> WhenConnected();
		IObservable<IDevice> WhenDisconnected();
		bool IsConnected();
		void CancelConnection();
		IObservable<IGattService> DiscoverServices();
	}

	public interface IGattService
	{
		Guid Uuid { get; }
		IDevice Device { get; }
		IObservable<IGattCharacteristic> DiscoverCharacteristics();
	}

	public interface IGattCharacteristic
	{
		Guid Uuid { get; }
		IGattService Service { get; }
		IObservable<CharacteristicGattResult> Write(byte[] value);
		IObservable<CharacteristicGattResult> EnableNotifications(bool useIndicationsIfAvailable);
		IObservable<CharacteristicGattResult> DisableNotifications();
		IObservable<CharacteristicGattResult> WhenNotificationReceived();
	}

	public class CharacteristicGattResult
	{
		public CharacteristicGattResult(byte[] data) { Data = data; }

		public byte[] Data { get; }
	}
}
