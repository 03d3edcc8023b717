// Stand-in for Apple's CoreBluetooth framework (BankingZV runs on Linux): the central manager and its delegate.
// The stand-in's radio sees one device, the stand-in chipTAN reader (see CBStandInReader); every answer arrives
// later on the manager's queue (the main queue when none is given), in the order CoreBluetooth uses.
using System;
using System.Collections.Generic;
using CoreFoundation;
using Foundation;
using ObjCRuntime;

namespace CoreBluetooth
{
	/// <summary>The base of Bluetooth managers: the state of the radio.</summary>
	public class CBManager : NSObject
	{
		/// <summary>The state of the radio; Unknown until the first UpdatedState.</summary>
		public virtual CBManagerState State { get; internal set; } = CBManagerState.Unknown;
	}

	/// <summary>The delegate of a central manager (the required member; the optional ones are on CBCentralManagerDelegate).</summary>
	public interface ICBCentralManagerDelegate : INativeObject, IDisposable
	{
		/// <summary>The manager's State has changed.</summary>
		void UpdatedState(CBCentralManager central);
	}

	/// <summary>The delegate class of a central manager: UpdatedState must be written, the others may be.</summary>
	public abstract class CBCentralManagerDelegate : NSObject, ICBCentralManagerDelegate
	{
		/// <summary>Makes the delegate.</summary>
		protected CBCentralManagerDelegate() { }

		/// <summary>The manager's State has changed.</summary>
		public abstract void UpdatedState(CBCentralManager central);

		/// <summary>A scan has found a peripheral advertising one of the services scanned for.</summary>
		public virtual void DiscoveredPeripheral(CBCentralManager central, CBPeripheral peripheral, NSDictionary advertisementData, NSNumber RSSI) { }

		/// <summary>A connection asked by ConnectPeripheral is made.</summary>
		public virtual void ConnectedPeripheral(CBCentralManager central, CBPeripheral peripheral) { }

		/// <summary>A connection asked by ConnectPeripheral could not be made.</summary>
		public virtual void FailedToConnectPeripheral(CBCentralManager central, CBPeripheral peripheral, NSError error) { }

		/// <summary>A connection has ended (error null when CancelPeripheralConnection ended it).</summary>
		public virtual void DisconnectedPeripheral(CBCentralManager central, CBPeripheral peripheral, NSError error) { }
	}

	/// <summary>
	/// The central role: scans, connects and disconnects peripherals and reports to its delegate on its queue.
	/// Stand-in: the radio is on unless a test sets StandInPoweredOff, and it finds one device, the stand-in chipTAN reader,
	/// which echoes what is written to it as an indication (or answers writes with a bonding error when a test sets StandInBondingError).
	/// </summary>
	public class CBCentralManager : CBManager
	{
		static readonly object s_aGate = new object();
		static readonly List<WeakReference<CBCentralManager>> s_vManagers = new List<WeakReference<CBCentralManager>>();
		static volatile bool s_fPoweredOff;
		static volatile bool s_fBondingError;

		readonly DispatchQueue m_aQueue;
		ICBCentralManagerDelegate m_aDelegate;
		bool m_fScanning;
		int m_nScan;
		CBUUID[] m_vScanServices;
		CBPeripheral m_aReader;		// the stand-in reader as this manager knows it; a new object after the radio was off

		/// <summary>
		/// Stand-in only, set by tests: the Bluetooth radio is switched off. Existing managers report it (UpdatedState)
		/// on their queues; connections end without DisconnectedPeripheral, as when a Mac's Bluetooth is switched off.
		/// </summary>
		public static bool StandInPoweredOff
		{
			get => s_fPoweredOff;
			set {
				s_fPoweredOff = value;
				foreach (CBCentralManager aManager in _LiveManagers()) {
					aManager._Post(aManager._UpdatePower);
				}
			}
		}

		/// <summary>Stand-in only, set by tests: the reader is not bonded, so it answers each write with response with ATT error 15 (insufficient encryption).</summary>
		public static bool StandInBondingError
		{
			get => s_fBondingError;
			set => s_fBondingError = value;
		}

		/// <summary>Makes a central manager that reports to centralDelegate on queue (null: the main queue); its State arrives with the first UpdatedState.</summary>
		public CBCentralManager(ICBCentralManagerDelegate centralDelegate, DispatchQueue queue)
		{
			m_aDelegate = centralDelegate;
			m_aQueue = queue ?? DispatchQueue.MainQueue;
			lock (s_aGate) {
				s_vManagers.RemoveAll(aRef => !aRef.TryGetTarget(out _));
				s_vManagers.Add(new WeakReference<CBCentralManager>(this));
			}
			_Post(_UpdatePower);
		}

		/// <summary>The delegate that the manager reports to.</summary>
		public ICBCentralManagerDelegate Delegate
		{
			get => m_aDelegate;
			set => m_aDelegate = value;
		}

		/// <summary>True while a scan runs.</summary>
		public bool IsScanning => m_fScanning;

		/// <summary>Scans for peripherals that advertise one of the services (null: any); each one found is reported once by DiscoveredPeripheral. Ignored unless powered on.</summary>
		public void ScanForPeripherals(CBUUID[] peripheralUuids, NSDictionary options = null)
		{
			if (State != CBManagerState.PoweredOn) {
				return;		// CoreBluetooth logs an API misuse and ignores the call
			}
			m_fScanning = true;
			m_vScanServices = peripheralUuids;
			int nScan = ++m_nScan;
			_Post(() => {
				if (!m_fScanning || nScan != m_nScan || State != CBManagerState.PoweredOn) {
					return;
				}
				if (!CBStandInReader.AdvertisesAny(m_vScanServices)) {
					return;
				}
				if (m_aReader == null) {
					m_aReader = new CBPeripheral(this);
				}
				if (m_aReader.State != CBPeripheralState.Disconnected) {
					return;		// a connected reader does not advertise
				}
				(m_aDelegate as CBCentralManagerDelegate)?.DiscoveredPeripheral(this, m_aReader, CBStandInReader.AdvertisementData(), new NSNumber(CBStandInReader.RSSI));
			});
		}

		/// <summary>Ends the scan.</summary>
		public void StopScan()
		{
			m_fScanning = false;
			m_vScanServices = null;
		}

		/// <summary>Connects the peripheral; ConnectedPeripheral reports the connection. Ignored unless powered on.</summary>
		public void ConnectPeripheral(CBPeripheral peripheral, NSDictionary options = null)
		{
			if (State != CBManagerState.PoweredOn || peripheral == null || !ReferenceEquals(peripheral.Manager, this) || peripheral.IsInvalid) {
				return;
			}
			if (peripheral.State != CBPeripheralState.Disconnected) {
				return;
			}
			peripheral.State = CBPeripheralState.Connecting;
			int nConnection = peripheral.NewConnection();
			_Post(() => {
				if (peripheral.Connection != nConnection || peripheral.State != CBPeripheralState.Connecting) {
					return;
				}
				peripheral.State = CBPeripheralState.Connected;
				(m_aDelegate as CBCentralManagerDelegate)?.ConnectedPeripheral(this, peripheral);
			});
		}

		/// <summary>Ends the peripheral's connection or connection attempt; DisconnectedPeripheral reports it. Nothing happens for a disconnected peripheral.</summary>
		public void CancelPeripheralConnection(CBPeripheral peripheral)
		{
			if (State != CBManagerState.PoweredOn || peripheral == null || !ReferenceEquals(peripheral.Manager, this)) {
				return;
			}
			if (peripheral.State != CBPeripheralState.Connecting && peripheral.State != CBPeripheralState.Connected) {
				return;
			}
			peripheral.State = CBPeripheralState.Disconnecting;
			int nConnection = peripheral.NewConnection();	// what was still pending on the old connection is dropped
			_Post(() => {
				if (peripheral.Connection != nConnection || peripheral.State != CBPeripheralState.Disconnecting) {
					return;
				}
				peripheral.Disconnected();
				(m_aDelegate as CBCentralManagerDelegate)?.DisconnectedPeripheral(this, peripheral, null);
			});
		}

		/// <summary>Runs the action later on the manager's queue.</summary>
		internal void _Post(Action aAction)
		{
			m_aQueue.DispatchAsync(aAction);
		}

		/// <summary>Brings State in line with the radio and tells the delegate when it changed.</summary>
		void _UpdatePower()
		{
			CBManagerState nState = s_fPoweredOff ? CBManagerState.PoweredOff : CBManagerState.PoweredOn;
			if (nState == State) {
				return;
			}
			State = nState;
			if (nState == CBManagerState.PoweredOff) {
				m_fScanning = false;
				m_vScanServices = null;
				if (m_aReader != null) {
					m_aReader.Invalidate();		// its connection is gone; it must be discovered again
					m_aReader = null;
				}
			}
			m_aDelegate?.UpdatedState(this);
		}

		static List<CBCentralManager> _LiveManagers()
		{
			var vManagers = new List<CBCentralManager>();
			lock (s_aGate) {
				s_vManagers.RemoveAll(aRef => !aRef.TryGetTarget(out _));
				foreach (WeakReference<CBCentralManager> aRef in s_vManagers) {
					if (aRef.TryGetTarget(out CBCentralManager aManager)) {
						vManagers.Add(aManager);
					}
				}
			}
			return vManagers;
		}
	}
}
