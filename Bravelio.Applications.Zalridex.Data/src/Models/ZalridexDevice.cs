/*
 * Abstract device model that holds status and temperature values as properties which raise
 * PropertyChanged when they actually change. Subclasses supply the asynchronous switching and
 * temperature commands. Construction can take a sequential Index from a counter shared by all
 * instances, and then sets starting temperatures directly in fields. Both nominal temperatures
 * pass through MinMax with TemperatureMinimum and TemperatureMaximum as bounds, and changing
 * either bound re-applies it to TemperatureNominal. Equality and hashing depend only on
 * SerialNumber.
 */
using Pelranix.Components.Extensions.Helpers;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Bravelio.Applications.Zalridex.Data.Enumerations;

namespace Bravelio.Applications.Zalridex.Data.Models {
	[DataContract]
	public abstract class ZalridexDevice : INotifyPropertyChanged, IEquatable<ZalridexDevice> {
		private const double MinTemperatureNominal = 20.0;
		private const double MaxTemperatureNominal = 120.0;
		/// <summary>
		/// Static, so every subclass instance draws from the same sequence. The first counted
		/// device gets 0, and devices built with countIndex false leave Index at 0 without
		/// advancing it.
		/// </summary>
		private static int s_IndexCounter = 0;
		/// <summary>
		/// Stays -1 until IndexInList is assigned, and seeds the first IndexHelper2.
		/// </summary>
		private int m_IndexInList = -1;
		private IndexHelper m_IndexHelper2;
		private bool m_IsOnline = false;
		private DeviceSource m_DeviceSource = DeviceSource.Unknown;
		private DateTime m_LastContact = DateTime.MinValue;
		/// <summary>
		/// InitializeThings does not touch this field, so a new device starts at 70 here while
		/// TemperatureNominal starts at 20.
		/// </summary>
		private double m_TemperatureBeefNominal = 70.0;
		private string m_SerialNumber = string.Empty;
		private string m_CustomName = string.Empty;
		private string m_CustomLocation = string.Empty;
		private DeviceType m_DeviceType = DeviceType.Unknown;
		private double m_TemperatureNominal;
		private double m_TemperatureCurrent;
		private double m_TemperatureBeef;
		private bool m_BeefSensorExists = false;
		private double m_TemperatureEnvironment;
		private bool m_SwitchedOn;
		private bool m_IsHeatingOn;
		private bool m_IsVisible = false;
		private double m_TemperatureMinimum;
		private double m_TemperatureMaximum;

		public ZalridexDevice(bool countIndex = false) {
			MeMyself = this;

			if (countIndex) {
				Index = s_IndexCounter++;
			}

			InitializeThings();
		}

		/// <summary>
		/// Writes fields directly, so no PropertyChanged is raised for these values. The result is
		/// environment and current at 18, bounds of 20 to 120, and nominal equal to the minimum,
		/// 20.
		/// </summary>
		private void InitializeThings() {
			m_TemperatureEnvironment = 18.0;
			m_TemperatureCurrent = m_TemperatureEnvironment;
			m_TemperatureMinimum = MinTemperatureNominal;
			m_TemperatureMaximum = MaxTemperatureNominal;
			m_TemperatureNominal = m_TemperatureMinimum;
			IndexHelper2 = new IndexHelper(this, m_IndexInList, m_IndexInList);
		}

		public abstract Task<double> ChangeNominalBeefTemperatur(double changeTemperature);
		public abstract Task<double> ChangeNominalHeatingTemperatur(double changeTemperature);
		public abstract Task SetNominalHeatingTemperature(double temperature);
		public abstract Task<bool> ToggleSwitchOnOff();
		public abstract Task SetSwitchedOn(bool switchedOn);

		public ZalridexDevice MeMyself { get; private set; }

		public int Index { get; private set; }

		public int IndexInList {
			get { return m_IndexInList; }
			set {
				if (value != m_IndexInList) {
					m_IndexInList = value;
					OnPropertyChanged("IndexInList");
					// Each change replaces the helper with a new object holding the new list
					// position in both of its index values. It does not use Index, and it leaves
					// Name unset.
					IndexHelper2 = new IndexHelper(this, m_IndexInList, m_IndexInList);
				}
			}
		}

		public IndexHelper IndexHelper2 {
			get { return m_IndexHelper2; }
			set {
				// IndexHelper defines no equality of its own, so this compares references, and any
				// new helper counts as a change.
				if (value != m_IndexHelper2) {
					m_IndexHelper2 = value;
					OnPropertyChanged("IndexHelper2");
				}
			}
		}

		public bool IsOnline {
			get { return m_IsOnline; }
			set {
				if (value != m_IsOnline) {
					m_IsOnline = value;
					OnPropertyChanged("IsOnline");
				}
			}
		}

		public DeviceSource DeviceSource {
			get { return m_DeviceSource; }
			set {
				if (value != m_DeviceSource) {
					m_DeviceSource = value;
					OnPropertyChanged("DeviceSource");
				}
			}
		}

		public DateTime LastContact {
			get { return m_LastContact; }
			set {
				if (value != m_LastContact) {
					m_LastContact = value;
					OnPropertyChanged("LastContact");
				}
			}
		}

		public double TemperatureBeefNominal {
			get { return m_TemperatureBeefNominal; }
			set {
				// The beef target uses the same bounds as the heating target. Changing the bounds
				// later does not re-check this value.
				double TemperatureBeefNominalTemp = value.MinMax(TemperatureMinimum, TemperatureMaximum);

				if (TemperatureBeefNominalTemp != m_TemperatureBeefNominal) {
					m_TemperatureBeefNominal = TemperatureBeefNominalTemp;
					OnPropertyChanged("TemperatureBeefNominal");
				}
			}
		}

		[DataMember]
		public string SerialNumber {
			get { return m_SerialNumber; }

			set {
				if (value != m_SerialNumber) {
					m_SerialNumber = value;
					OnPropertyChanged("SerialNumber");
				}
			}
		}

		[DataMember]
		public string CustomName {
			get { return m_CustomName; }

			set {
				if (value != m_CustomName) {
					m_CustomName = value;
					OnPropertyChanged("CustomName");
				}
			}
		}

		[DataMember]
		public string CustomLocation {
			get { return m_CustomLocation; }

			set {
				if (value != m_CustomLocation) {
					m_CustomLocation = value;
					OnPropertyChanged("CustomLocation");
				}
			}
		}

		[DataMember]
		public DeviceType DeviceType {
			get { return m_DeviceType; }

			set {
				if (value != m_DeviceType) {
					m_DeviceType = value;
					OnPropertyChanged("DeviceType");
				}
			}
		}

		[DataMember]
		public double TemperatureNominal {
			get { return m_TemperatureNominal; }

			set {
				double TemperatureNominalTemp = value.MinMax(TemperatureMinimum, TemperatureMaximum);

				if (TemperatureNominalTemp != m_TemperatureNominal) {
					m_TemperatureNominal = TemperatureNominalTemp;
					OnPropertyChanged("TemperatureNominal");
				}
			}
		}

		[DataMember]
		public double TemperatureCurrent {
			get { return m_TemperatureCurrent; }

			set {
				if (value != m_TemperatureCurrent) {
					m_TemperatureCurrent = value;
					OnPropertyChanged("TemperatureCurrent");
					// The rounded value is computed from TemperatureCurrent, so it must be
					// announced with it. For example, 21.456 shows as 21.46.
					OnPropertyChanged("TemperatureCurrentRounded");
				}
			}
		}

		public double TemperatureCurrentRounded => Math.Round(TemperatureCurrent, 2);

		[DataMember]
		public double TemperatureBeef {
			get { return m_TemperatureBeef; }

			set {
				if (value != m_TemperatureBeef) {
					m_TemperatureBeef = value;
					OnPropertyChanged("TemperatureBeef");
				}
			}
		}

		[DataMember]
		public bool BeefSensorExists {
			get { return m_BeefSensorExists; }

			set {
				if (value != m_BeefSensorExists) {
					m_BeefSensorExists = value;
					OnPropertyChanged("BeefSensorExists");
				}
			}
		}

		[DataMember]
		public double TemperatureEnvironment {
			get { return m_TemperatureEnvironment; }

			set {
				if (value != m_TemperatureEnvironment) {
					m_TemperatureEnvironment = value;
					OnPropertyChanged("TemperatureEnvironment");
				}
			}
		}

		[DataMember]
		public bool SwitchedOn {
			get { return m_SwitchedOn; }

			set {
				if (value != m_SwitchedOn) {
					m_SwitchedOn = value;
					OnPropertyChanged("SwitchedOn");
				}
			}
		}


		[DataMember]
		public bool IsHeatingOn {
			get { return m_IsHeatingOn; }

			set {
				if (value != m_IsHeatingOn) {
					m_IsHeatingOn = value;
					OnPropertyChanged("IsHeatingOn");
				}
			}
		}

		[DataMember]
		public bool IsVisible {
			get { return m_IsVisible; }

			set {
				if (value != m_IsVisible) {
					m_IsVisible = value;
					OnPropertyChanged("IsVisible");
				}
			}
		}

		[DataMember]
		public double TemperatureMinimum {
			get { return m_TemperatureMinimum; }

			set {
				if (value != m_TemperatureMinimum) {
					// The new bound is stored before the checks, so the TemperatureNominal
					// setter's MinMax already sees it. For example, with bounds 20 to 120 and
					// nominal 20, raising the minimum to 40 moves nominal to 40 and raises its
					// change event before this one.
					m_TemperatureMinimum = value;

					if (TemperatureNominal < m_TemperatureMinimum) {
						TemperatureNominal = m_TemperatureMinimum;
					}

					if (TemperatureNominal > m_TemperatureMaximum) {
						TemperatureNominal = m_TemperatureMaximum;
					}

					OnPropertyChanged("TemperatureMinimum");
				}
			}
		}

		[DataMember]
		public double TemperatureMaximum {
			get { return m_TemperatureMaximum; }

			set {
				if (value != m_TemperatureMaximum) {
					// Applies the same ordering as TemperatureMinimum. For example, lowering the
					// maximum to 60 while nominal is 90 sets nominal to 60.
					m_TemperatureMaximum = value;

					if (TemperatureNominal < m_TemperatureMinimum) {
						TemperatureNominal = m_TemperatureMinimum;
					}

					if (TemperatureNominal > m_TemperatureMaximum) {
						TemperatureNominal = m_TemperatureMaximum;
					}


					OnPropertyChanged("TemperatureMaximum");
				}
			}
		}

		#region Equals, GetHashCode, ==, !=

		/// <summary>
		/// Any two devices with the same SerialNumber are equal, whatever their other state or
		/// subclass.
		/// </summary>
		public override Boolean Equals(Object obj) {
			if (obj == null) {
				return false;
			}

			var item = obj as ZalridexDevice;

			if (item == null) {
				return false;
			}
			return item.SerialNumber == this.SerialNumber;
		}

		public override Int32 GetHashCode() {
			return SerialNumber.GetHashCode();
		}

		public Boolean Equals(ZalridexDevice other) {
			// Delegates to the operator, so a null argument gives false.
			return this == other;
		}

		public static Boolean operator ==(ZalridexDevice a, ZalridexDevice b) {
			// The casts force reference comparison, which keeps this operator from calling itself
			// recursively.
			if ((Object)a == (Object)b) {
				return true;
			}

			if ((Object)a == null && (Object)b == null) {
				return true;
			}

			if ((Object)a == null || ((Object)b) == null) {
				return false;
			}

			return a.SerialNumber == b.SerialNumber;
		}

		public static Boolean operator !=(ZalridexDevice a, ZalridexDevice b) {
			return !(a == b);
		}

		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual, so subclasses can extend notification for every property setter above.
		/// </summary>
		protected virtual void OnPropertyChanged(String propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
		public override string ToString() => $"SerialNumber: {SerialNumber}, SwitchedOn: {SwitchedOn}, IsHeatingOn: {IsHeatingOn}, TemperatureNominal:{TemperatureNominal}, TemperatureCurrent: {TemperatureCurrent}, LastContact: {LastContact}";
	}
}
