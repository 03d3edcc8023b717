/*
 * Declares the contract of the handheld-device host, together with the state, error and
 * event-argument types that HHDHost reports through it.
 */
using System;

namespace Galvira.BluetoothHHD {

	public interface IHHDHost {

		event EventHandler StateChanged;
		event EventHandler WroteCharacteristic;
		event EventHandler<HHDIndicateCharacteristicEventArgs> IndicateCharacteristic;

		HHDHostState State { get; }
		string DeviceName { get; }
		HHDError DisconnectError { get; }

		void ConnectService ();
		void WriteCharacteristic (byte [] vbCharacteristicData);
		void DisconnectService ();
		void DisposeHost ();

		}

	/// <summary>
	/// HHDHost moves through these states, and raises StateChanged only when the value actually
	/// changes.
	/// </summary>
	public enum HHDHostState {
		NotPresent,
		Off,
		Connecting,
		Connected,
		Disconnecting,
		Disconnected,
		}

	/// <summary>
	/// Carries the bytes of one indication and keeps the array reference it is given.
	/// </summary>
	public class HHDIndicateCharacteristicEventArgs : EventArgs {

		private byte [] m_vbCharacteristicData;

		public HHDIndicateCharacteristicEventArgs (byte [] vbCharacteristicData)
		{
			m_vbCharacteristicData = vbCharacteristicData;
			}

		public byte [] CharacteristicData {
			get {
				return m_vbCharacteristicData;
				}
			}
		}

	/// <summary>
	/// Read through DisconnectError after a connection ends. Success means no error was recorded.
	/// </summary>
	public enum HHDError {
		Success,
		Cancelled,
		SwitchedOff,
		Failure,
		BondingNeeded,
		IncompatibleHHD,
		GattError,
		SecoderProtocolError,
		CardError,
		}

	}
