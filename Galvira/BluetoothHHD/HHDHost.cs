/*
 * Runs one Bluetooth LE connection to a handheld device that offers either of two services,
 * turning CoreBluetooth central and peripheral callbacks into an HHDHostState and an HHDError.
 * ConnectService starts a scan. The first peripheral found ends the scan and is connected, and
 * then service discovery, characteristic discovery and notification setup follow one another
 * through peripheral events. The state becomes Connected only once notifications are enabled.
 * Every failure goes through _Disconnect, which records the error and either cleans up at once or
 * waits for the central's disconnect callback. _DisposePeripheral unhooks the events and clears
 * the characteristics, so each attempt starts from nothing.
 */
using System;
using CoreBluetooth;
using Foundation;

namespace Galvira.BluetoothHHD {

	/// <summary>
	/// Serves as its own central delegate, so the overrides below receive the central's callbacks.
	/// </summary>
	public sealed class HHDHost : CBCentralManagerDelegate, IHHDHost {

		private CBCentralManager m_aCentral;
		private CBUUID m_aChipTANUUID;
		private CBUUID m_aSecoderUUID;
		private CBUUID m_aWriteCharacteristicUUID;
		private CBUUID m_aIndicateCharacteristicUUID;
		private HHDHostState m_nState;
		/// <summary>
		/// Set by _Disconnect, and reset to Success when a new connection starts or Bluetooth
		/// powers back on.
		/// </summary>
		private HHDError m_nDisconnectError;
		/// <summary>
		/// Tracks an active scan so that StopScan is called only while one is running.
		/// </summary>
		private bool m_fScanning;
		private CBPeripheral m_aPeripheral;
		private CBCharacteristic m_aWriteCharacteristic;
		private CBCharacteristic m_aIndicateCharacteristic;

		public event EventHandler StateChanged;
		public event EventHandler WroteCharacteristic;
		public event EventHandler<HHDIndicateCharacteristicEventArgs> IndicateCharacteristic;

		public HHDHost ()
		{
			// Passing this as the delegate routes the central's callbacks to the overrides below,
			// and the null queue leaves dispatch on the main queue.
			m_aCentral = new CBCentralManager (this, null);
			m_aChipTANUUID = CBUUID.FromString ("00006001-0000-0041-4C50-574953450000");
			m_aSecoderUUID = CBUUID.FromString ("B3E57FB6-9231-4F18-AFC7-4B53F133953C");
			// Unknown, Resetting and PoweredOff all map to Off, so a later PoweredOn in
			// UpdatedState moves the host to Disconnected.
			switch (m_aCentral.State) {
				case CBManagerState.Unknown:
				case CBManagerState.Resetting:
					m_nState = HHDHostState.Off;
					break;
				case CBManagerState.Unsupported:
				case CBManagerState.Unauthorized:
					m_nState = HHDHostState.NotPresent;
					break;
				case CBManagerState.PoweredOff:
					m_nState = HHDHostState.Off;
					break;
				case CBManagerState.PoweredOn:
					m_nState = HHDHostState.Disconnected;
					break;
				}
			}

		public HHDHostState State {
			get {
				return m_nState;
				}
			}

		public string DeviceName {
			get {
				// Reads the peripheral only in Connected, the one state in which it is sure to be
				// held.
				if (m_nState != HHDHostState.Connected) return null;
				return m_aPeripheral.Name;
				}
			}

		public HHDError DisconnectError {
			get {
				return m_nDisconnectError;
				}
			}

		public void ConnectService ()
		{
			// Off, NotPresent and any state where a connection is already in progress throw.
			if (m_nState != HHDHostState.Disconnected) throw new InvalidOperationException ();
			m_nDisconnectError = HHDError.Success;
			_SetState (HHDHostState.Connecting);
			m_fScanning = true;
			// The filter on the two service UUIDs means DiscoveredPeripheral is called only for a
			// candidate device.
			m_aCentral.ScanForPeripherals (new CBUUID [] { m_aSecoderUUID, m_aChipTANUUID });
			}

		public void WriteCharacteristic (byte [] vbCharacteristicData)
		{
			if (m_nState != HHDHostState.Connected) throw new InvalidOperationException ();
			// A write with response makes the outcome arrive at
			// Peripheral_WroteCharacteristicValue, which raises WroteCharacteristic or
			// disconnects.
			m_aPeripheral.WriteValue (NSData.FromArray (vbCharacteristicData), m_aWriteCharacteristic, CBCharacteristicWriteType.WithResponse);
			}

		public void DisconnectService ()
		{
			_Disconnect (HHDError.Cancelled);
			}

		/// <summary>
		/// Unlike _Disconnect, sets NotPresent directly without raising StateChanged and clears the
		/// recorded error.
		/// </summary>
		public void DisposeHost ()
		{
			if (m_fScanning) {
				m_fScanning = false;
				m_aCentral.StopScan ();
				}
			_DisposePeripheral ();
			m_nState = HHDHostState.NotPresent;
			m_nDisconnectError = HHDError.Success;
			}

		internal void OnStateChanged (EventArgs aEventArgs)
		{
			if (StateChanged != null) StateChanged (this, aEventArgs);
			}

		internal void OnWroteCharacteristic (EventArgs aEventArgs)
		{
			if (WroteCharacteristic != null) WroteCharacteristic (this, aEventArgs);
			}

		internal void OnIndicateCharacteristic (HHDIndicateCharacteristicEventArgs aEventArgs)
		{
			if (IndicateCharacteristic != null) IndicateCharacteristic (this, aEventArgs);
			}

		public override void DiscoveredPeripheral (CBCentralManager aCentral, CBPeripheral aPeripheral, NSDictionary vAdvertisementData, NSNumber nRSSI)
		{
			// Takes the first peripheral reported, whatever its advertisement data or RSSI.
			m_fScanning = false;
			m_aCentral.StopScan ();
			m_aCentral.ConnectPeripheral (aPeripheral);
			}

		public override void ConnectedPeripheral (CBCentralManager aCentral, CBPeripheral aPeripheral)
		{
			// Subscribes before DiscoverServices so that the chain of services, then
			// characteristics, then notification state has handlers in place.
			m_aPeripheral = aPeripheral;
			m_aPeripheral.DiscoveredService += Peripheral_DiscoveredService;
			m_aPeripheral.DiscoveredCharacteristics += Peripheral_DiscoveredCharacteristic;
			m_aPeripheral.UpdatedNotificationState += Peripheral_UpdatedNotificationState;
			m_aPeripheral.WroteCharacteristicValue += Peripheral_WroteCharacteristicValue;
			m_aPeripheral.UpdatedCharacterteristicValue += Peripheral_UpdatedCharacterteristicValue;
			m_aPeripheral.DiscoverServices (new CBUUID [] { m_aSecoderUUID, m_aChipTANUUID });
			}

		public override void FailedToConnectPeripheral (CBCentralManager aCentral, CBPeripheral aPeripheral, NSError aError)
		{
			_Disconnect (HHDError.Failure);
			}

		/// <summary>
		/// In the Connecting path _DisposePeripheral has already nulled the peripheral, so only a
		/// disconnect from Connected or Disconnecting changes the state here.
		/// </summary>
		public override void DisconnectedPeripheral (CBCentralManager aCentral, CBPeripheral aPeripheral, NSError aError)
		{
			if (m_aPeripheral != null) {		// can happen when a connection attempt has failed and a disconnect is being expected
				_DisposePeripheral ();
				_SetState (HHDHostState.Disconnected);
				}
			}

		public override void UpdatedState (CBCentralManager aCentral)
		{
			switch (m_aCentral.State) {
				case CBManagerState.Unknown:
				case CBManagerState.Resetting:
					// ignore this
					break;
				case CBManagerState.Unsupported:
				case CBManagerState.Unauthorized:
					_Disconnect (HHDError.Failure);
					_SetState (HHDHostState.NotPresent);
					break;
				case CBManagerState.PoweredOff:
					// The guard stops repeated power-off reports from recording SwitchedOff again.
					if (m_nState != HHDHostState.Off) {
						_Disconnect (HHDError.SwitchedOff);
						_SetState (HHDHostState.Off);
						}
					break;
				case CBManagerState.PoweredOn:
					// Only Off returns to Disconnected. NotPresent stays until the host is
					// recreated.
					if (m_nState == HHDHostState.Off) {
						m_nDisconnectError = HHDError.Success;
						_SetState (HHDHostState.Disconnected);
						}
					break;
				}
			}

		private void Peripheral_DiscoveredService (object aSender, NSErrorEventArgs e)
		{
			if (e.Error != null) {
				_Disconnect (HHDError.GattError);
				return;
				}
			// Clearing both UUIDs lets a service that matches neither UUID leave them null and be
			// skipped by the continue below.
			m_aWriteCharacteristicUUID = null;
			m_aIndicateCharacteristicUUID = null;
			// The first matching service wins. If none match, the loop falls through to
			// IncompatibleHHD.
			foreach (CBService aService in m_aPeripheral.Services) {
				if (aService.UUID == m_aSecoderUUID) {
					m_aWriteCharacteristicUUID = CBUUID.FromString ("2B7ABDF4-F711-40B2-8B91-9382DCC09824");
					m_aIndicateCharacteristicUUID = CBUUID.FromString ("9843BDF8-2D5C-4D2F-816B-47041AC4AB85");
					}
				else if (aService.UUID == m_aChipTANUUID) {
					m_aWriteCharacteristicUUID = CBUUID.FromString ("00006002-0000-0041-4C50-574953450000");
					m_aIndicateCharacteristicUUID = CBUUID.FromString ("00006003-0000-0041-4C50-574953450000");
					}
				if (m_aWriteCharacteristicUUID == null) continue;
				CBUUID [] vCharacteristics = { m_aWriteCharacteristicUUID, m_aIndicateCharacteristicUUID };
				m_aPeripheral.DiscoverCharacteristics (vCharacteristics, aService);
				return;
				}
			_Disconnect (HHDError.IncompatibleHHD);
			}

		private void Peripheral_DiscoveredCharacteristic (object aSender, CBServiceEventArgs e)
		{
			if (e.Error != null) {
				_Disconnect (HHDError.GattError);
				return;
				}
			// Only matching characteristics are stored. Because _DisposePeripheral leaves both
			// fields null, a null afterwards means the device lacks that characteristic.
			foreach (CBCharacteristic aCharacteristic in e.Service.Characteristics) {
				if (aCharacteristic.UUID == m_aWriteCharacteristicUUID) m_aWriteCharacteristic = aCharacteristic;
				if (aCharacteristic.UUID == m_aIndicateCharacteristicUUID) m_aIndicateCharacteristic = aCharacteristic;
				}
			if ((m_aWriteCharacteristic == null) || (m_aIndicateCharacteristic == null)) {
				_Disconnect (HHDError.IncompatibleHHD);
				return;
				}
			// The reply goes to Peripheral_UpdatedNotificationState, which completes the
			// connection.
			m_aPeripheral.SetNotifyValue (true, m_aIndicateCharacteristic);
			}

		private void Peripheral_UpdatedNotificationState (object aSender, CBCharacteristicEventArgs e)
		{
			if (e.Error != null) {
				_Disconnect (HHDError.GattError);
				return;
				}
			_SetState (HHDHostState.Connected);
			}

		private void Peripheral_WroteCharacteristicValue (object aSender, CBCharacteristicEventArgs e)
		{
			if (e.Error != null) {
				HHDError nError;
				// Both error codes indicate that the device is not bonded
				if ((e.Error.Domain == "CBATTErrorDomain") && (e.Error.Code == 15))
					nError = HHDError.BondingNeeded;
				else if ((e.Error.Domain == "CBErrorDomain") && (e.Error.Code == 0))
					nError = HHDError.BondingNeeded;
				else
					nError = HHDError.GattError;
				// For example, Domain CBATTErrorDomain with Code 15 gives BondingNeeded, and any
				// other domain or code gives GattError. Either way the connection is torn down.
				_Disconnect (nError);
				return;
				}
			OnWroteCharacteristic (EventArgs.Empty);
			}

		private void Peripheral_UpdatedCharacterteristicValue (object aSender, CBCharacteristicEventArgs e)
		{
			// Values that arrive before Connected are dropped. The bytes are read from the stored
			// indicate characteristic.
			if (m_nState == HHDHostState.Connected) OnIndicateCharacteristic (new HHDIndicateCharacteristicEventArgs (m_aIndicateCharacteristic.Value.ToArray ()));
			}

		private void _SetState (HHDHostState nNewState)
		{
			// Setting the same state again raises no event.
			if (nNewState != m_nState) {
				m_nState = nNewState;
				OnStateChanged (EventArgs.Empty);
				}
			}

		/// <summary>
		/// Any scan is stopped. From Connecting, cleanup is immediate and the state becomes
		/// Disconnected. From Connected, the state becomes Disconnecting and DisconnectedPeripheral
		/// finishes the work. Other states only record the error.
		/// </summary>
		private void _Disconnect (HHDError nError)
		{
			m_nDisconnectError = nError;
			if (m_fScanning) {
				m_fScanning = false;
				m_aCentral.StopScan ();
				}
			switch (m_nState) {
				case HHDHostState.Connecting:
					_DisposePeripheral ();
					_SetState (HHDHostState.Disconnected);
					break;
				case HHDHostState.Connected:
					_SetState (HHDHostState.Disconnecting);
					m_aCentral.CancelPeripheralConnection (m_aPeripheral);
					break;
				}
			}

		private void _DisposePeripheral ()
		{
			if (m_aPeripheral != null) {
				m_aPeripheral.DiscoveredService -= Peripheral_DiscoveredService;
				m_aPeripheral.DiscoveredCharacteristics -= Peripheral_DiscoveredCharacteristic;
				m_aPeripheral.UpdatedNotificationState -= Peripheral_UpdatedNotificationState;
				m_aPeripheral.WroteCharacteristicValue -= Peripheral_WroteCharacteristicValue;
				m_aPeripheral.UpdatedCharacterteristicValue -= Peripheral_UpdatedCharacterteristicValue;
				// The field is cleared before cancelling, so a later DisconnectedPeripheral finds
				// null and leaves the state alone.
				CBPeripheral aPeripheral = m_aPeripheral;
				m_aPeripheral = null;
				// Attempts to reconnect to device later are unsuccessful if CancelPeripheralConnection is called while the device is still connected
				m_aCentral.CancelPeripheralConnection (aPeripheral);
				}
			m_aWriteCharacteristic = null;
			m_aIndicateCharacteristic = null;
			}

		}

	}
