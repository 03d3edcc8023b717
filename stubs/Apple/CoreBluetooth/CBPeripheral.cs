// Stand-in for Apple's CoreBluetooth framework (BankingZV runs on Linux): a peripheral, its services and characteristics.
// The only peripheral is the stand-in chipTAN reader (see CBStandInReader); its answers arrive on the manager's queue.
using System;
using System.Collections.Generic;
using Foundation;

namespace CoreBluetooth
{
	/// <summary>The base of services and characteristics: their UUID.</summary>
	public class CBAttribute : NSObject
	{
		/// <summary>The attribute's UUID.</summary>
		public virtual CBUUID UUID { get; internal set; }
	}

	/// <summary>A service of a peripheral.</summary>
	public class CBService : CBAttribute
	{
		internal CBService(CBPeripheral aPeripheral, CBUUID aUuid)
		{
			Peripheral = aPeripheral;
			UUID = aUuid;
		}

		/// <summary>The peripheral the service belongs to.</summary>
		public CBPeripheral Peripheral { get; }

		/// <summary>True for a primary service.</summary>
		public bool Primary => true;

		/// <summary>The characteristics found by DiscoverCharacteristics (null before).</summary>
		public CBCharacteristic[] Characteristics { get; internal set; }
	}

	/// <summary>A characteristic of a service.</summary>
	public class CBCharacteristic : CBAttribute
	{
		internal CBCharacteristic(CBService aService, CBUUID aUuid, CBCharacteristicProperties nProperties)
		{
			Service = aService;
			UUID = aUuid;
			Properties = nProperties;
		}

		/// <summary>The service the characteristic belongs to.</summary>
		public CBService Service { get; }

		/// <summary>What the characteristic supports.</summary>
		public CBCharacteristicProperties Properties { get; }

		/// <summary>The last value read, notified or indicated (null before).</summary>
		public NSData Value { get; internal set; }

		/// <summary>True while notifications or indications are enabled.</summary>
		public bool IsNotifying { get; internal set; }
	}

	/// <summary>The arguments of DiscoveredCharacteristics.</summary>
	public class CBServiceEventArgs : EventArgs
	{
		/// <summary>Makes the arguments.</summary>
		public CBServiceEventArgs(CBService service, NSError error)
		{
			Service = service;
			Error = error;
		}

		/// <summary>The service whose characteristics were discovered.</summary>
		public CBService Service { get; set; }

		/// <summary>Null on success.</summary>
		public NSError Error { get; set; }
	}

	/// <summary>The arguments of the characteristic events of a peripheral.</summary>
	public class CBCharacteristicEventArgs : EventArgs
	{
		/// <summary>Makes the arguments.</summary>
		public CBCharacteristicEventArgs(CBCharacteristic characteristic, NSError error)
		{
			Characteristic = characteristic;
			Error = error;
		}

		/// <summary>The characteristic concerned.</summary>
		public CBCharacteristic Characteristic { get; set; }

		/// <summary>Null on success.</summary>
		public NSError Error { get; set; }
	}

	/// <summary>
	/// A remote peripheral found by a central manager. Its requests are answered by events raised later on the manager's queue,
	/// and only while the connection that the request was made on lasts.
	/// </summary>
	public class CBPeripheral : NSObject
	{
		int m_nConnection;
		CBService[] m_vServices;

		/// <summary>Services were discovered (DiscoverServices).</summary>
		public event EventHandler<NSErrorEventArgs> DiscoveredService;
		/// <summary>A service's characteristics were discovered (DiscoverCharacteristics).</summary>
		public event EventHandler<CBServiceEventArgs> DiscoveredCharacteristics;
		/// <summary>Notifications or indications were enabled or disabled (SetNotifyValue).</summary>
		public event EventHandler<CBCharacteristicEventArgs> UpdatedNotificationState;
		/// <summary>A write with response was answered (WriteValue).</summary>
		public event EventHandler<CBCharacteristicEventArgs> WroteCharacteristicValue;
		/// <summary>A characteristic's value arrived (a read, a notification or an indication).</summary>
		public event EventHandler<CBCharacteristicEventArgs> UpdatedCharacterteristicValue;

		internal CBPeripheral(CBCentralManager aManager)
		{
			Manager = aManager;
		}

		/// <summary>The device's name.</summary>
		public string Name => CBStandInReader.NAME;

		/// <summary>The connection state.</summary>
		public CBPeripheralState State { get; internal set; } = CBPeripheralState.Disconnected;

		/// <summary>The services found by DiscoverServices (null before and after a connection).</summary>
		public CBService[] Services => m_vServices;

		internal CBCentralManager Manager { get; }
		internal bool IsInvalid { get; private set; }
		internal int Connection => m_nConnection;

		/// <summary>Starts a new connection (or ends one): requests made on an earlier one are no longer answered.</summary>
		internal int NewConnection() => ++m_nConnection;

		/// <summary>The connection has ended: the services and their characteristics are gone.</summary>
		internal void Disconnected()
		{
			State = CBPeripheralState.Disconnected;
			m_vServices = null;
		}

		/// <summary>The radio went off: the connection is gone without any event, and the object is not used again.</summary>
		internal void Invalidate()
		{
			NewConnection();
			Disconnected();
			IsInvalid = true;
		}

		/// <summary>Discovers the peripheral's services among services (null: all); DiscoveredService reports them.</summary>
		public void DiscoverServices(CBUUID[] services)
		{
			_Answer(() => {
				var vFound = new List<CBService>();
				foreach (CBUUID aUuid in CBStandInReader.ServiceUuids) {
					if (_Wanted(aUuid, services)) {
						vFound.Add(_FindService(aUuid) ?? new CBService(this, aUuid));
					}
				}
				m_vServices = vFound.ToArray();
				DiscoveredService?.Invoke(this, new NSErrorEventArgs(null));
			});
		}

		/// <summary>Discovers the service's characteristics among charactersticUUIDs (null: all); DiscoveredCharacteristics reports them.</summary>
		public void DiscoverCharacteristics(CBUUID[] charactersticUUIDs, CBService forService)
		{
			_Answer(() => {
				if (forService == null || Array.IndexOf(m_vServices ?? new CBService[0], forService) < 0) {
					DiscoveredCharacteristics?.Invoke(this, new CBServiceEventArgs(forService, CBStandInReader.Error(CBStandInReader.CBErrorDomain, (long)CBError.InvalidHandle)));
					return;
				}
				var vFound = new List<CBCharacteristic>();
				foreach ((CBUUID aUuid, CBCharacteristicProperties nProperties) in CBStandInReader.CharacteristicsOf(forService.UUID)) {
					if (_Wanted(aUuid, charactersticUUIDs)) {
						vFound.Add(_FindCharacteristic(forService, aUuid) ?? new CBCharacteristic(forService, aUuid, nProperties));
					}
				}
				forService.Characteristics = vFound.ToArray();
				DiscoveredCharacteristics?.Invoke(this, new CBServiceEventArgs(forService, null));
			});
		}

		/// <summary>Enables or disables the characteristic's notifications or indications; UpdatedNotificationState reports it.</summary>
		public void SetNotifyValue(bool enabled, CBCharacteristic characteristic)
		{
			_Answer(() => {
				NSError aError = null;
				if ((characteristic.Properties & (CBCharacteristicProperties.Notify | CBCharacteristicProperties.Indicate)) == 0) {
					aError = CBStandInReader.Error(CBStandInReader.CBATTErrorDomain, (long)CBATTError.RequestNotSupported);
				}
				else {
					characteristic.IsNotifying = enabled;
				}
				UpdatedNotificationState?.Invoke(this, new CBCharacteristicEventArgs(characteristic, aError));
			});
		}

		/// <summary>
		/// Writes the characteristic; with response, WroteCharacteristicValue reports the outcome. The stand-in reader then
		/// answers with an indication (UpdatedCharacterteristicValue) on its indicate characteristic, when that is enabled.
		/// </summary>
		public void WriteValue(NSData data, CBCharacteristic characteristic, CBCharacteristicWriteType type)
		{
			byte[] vbData = data?.ToArray() ?? new byte[0];
			_Answer(() => {
				NSError aError = null;
				if (CBCentralManager.StandInBondingError) {
					aError = CBStandInReader.Error(CBStandInReader.CBATTErrorDomain, (long)CBATTError.InsufficientEncryption);
				}
				else if ((characteristic.Properties & (type == CBCharacteristicWriteType.WithResponse ? CBCharacteristicProperties.Write : CBCharacteristicProperties.WriteWithoutResponse)) == 0) {
					aError = CBStandInReader.Error(CBStandInReader.CBATTErrorDomain, (long)CBATTError.WriteNotPermitted);
				}
				if (type == CBCharacteristicWriteType.WithResponse) {
					WroteCharacteristicValue?.Invoke(this, new CBCharacteristicEventArgs(characteristic, aError));
				}
				if (aError != null) {
					return;
				}
				byte[] vbAnswer = CBStandInReader.Answer(vbData);
				_Answer(() => {
					CBCharacteristic aIndicate = _FindCharacteristic(characteristic.Service, CBStandInReader.IndicateUuidOf(characteristic.Service.UUID));
					if (aIndicate == null || !aIndicate.IsNotifying) {
						return;
					}
					aIndicate.Value = NSData.FromArray(vbAnswer);
					UpdatedCharacterteristicValue?.Invoke(this, new CBCharacteristicEventArgs(aIndicate, null));
				});
			});
		}

		/// <summary>Answers a request later on the manager's queue, if this connection still lasts then (CoreBluetooth ignores requests of a peripheral that is not connected).</summary>
		void _Answer(Action aAnswer)
		{
			if (State != CBPeripheralState.Connected) {
				return;
			}
			int nConnection = m_nConnection;
			Manager._Post(() => {
				if (nConnection == m_nConnection && State == CBPeripheralState.Connected) {
					aAnswer();
				}
			});
		}

		CBService _FindService(CBUUID aUuid)
		{
			foreach (CBService aService in m_vServices ?? new CBService[0]) {
				if (aService.UUID == aUuid) {
					return aService;
				}
			}
			return null;
		}

		static CBCharacteristic _FindCharacteristic(CBService aService, CBUUID aUuid)
		{
			foreach (CBCharacteristic aCharacteristic in aService?.Characteristics ?? new CBCharacteristic[0]) {
				if (aCharacteristic.UUID == aUuid) {
					return aCharacteristic;
				}
			}
			return null;
		}

		static bool _Wanted(CBUUID aUuid, CBUUID[] vWanted)
		{
			return vWanted == null || vWanted.Length == 0 || Array.IndexOf(vWanted, aUuid) >= 0;
		}
	}
}
