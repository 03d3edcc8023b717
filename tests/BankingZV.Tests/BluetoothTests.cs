using System;
using System.Collections.Generic;
using CoreBluetooth;
using Foundation;
using Galvira.BluetoothHHD;
using Xunit;
using Xunit.Abstractions;

namespace BankingZV.Tests
{
	/// <summary>
	/// The Bluetooth TAN reader host of part 004 (HHDHost) on the CoreBluetooth stand-in, whose radio finds one
	/// chipTAN reader that echoes what it is sent. CoreBluetooth answers on the main queue, so the tests run that queue.
	/// </summary>
	[Collection("MainQueue")]
	public class BluetoothTests : IDisposable
	{
		readonly ITestOutputHelper m_aOutput;
		readonly List<HHDHostState> m_vStates = new List<HHDHostState>();

		/// <summary>Starts each test with the radio on and the reader bonded.</summary>
		public BluetoothTests(ITestOutputHelper aOutput)
		{
			m_aOutput = aOutput;
			// The flags are static, so each test starts from them on. Dispose resets them too, so
			// a failing test never leaves the radio off for the next one.
			CBCentralManager.StandInPoweredOff = false;
			CBCentralManager.StandInBondingError = false;
		}

		/// <summary>Leaves the radio on and the reader bonded.</summary>
		public void Dispose()
		{
			CBCentralManager.StandInPoweredOff = false;
			CBCentralManager.StandInBondingError = false;
		}

		/// <summary>The README's example: connect to the reader, write bytes, print the reader's answer.</summary>
		[Fact]
		public void Example_WriteBytesAndPrintTheIndication()
		{
			var aHost = new HHDHost();
			byte[] vbAnswer = null;
			aHost.IndicateCharacteristic += (sender, e) => vbAnswer = e.CharacteristicData;
			// The host reads Off until the central reports powered on. ConnectService throws
			// before that, as PoweredOffCentral_GivesOff shows.
			RunUntil(() => aHost.State == HHDHostState.Disconnected);	// the radio is on
			aHost.ConnectService();
			RunUntil(() => aHost.State == HHDHostState.Connected);
			aHost.WriteCharacteristic(new byte[] { 0x01, 0x23, 0x45, 0x67 });
			RunUntil(() => vbAnswer != null);
			m_aOutput.WriteLine($"{aHost.DeviceName} answered: {BitConverter.ToString(vbAnswer)}");
			aHost.DisposeHost();

			Assert.Equal(new byte[] { 0x01, 0x23, 0x45, 0x67 }, vbAnswer);
		}

		[Fact]
		public void Host_ReachesConnected_AndPassesBytesBothWays()
		{
			HHDHost aHost = _NewHost();
			var vWrote = new List<int>();
			var vAnswers = new List<byte[]>();
			// This records how many answers had arrived when each write was confirmed. [0, 1]
			// means each confirmation came before its answer.
			aHost.WroteCharacteristic += (sender, e) => vWrote.Add(vAnswers.Count);
			aHost.IndicateCharacteristic += (sender, e) => vAnswers.Add(e.CharacteristicData);

			Assert.Equal(HHDHostState.Off, aHost.State);	// the central's state is Unknown until it reports
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Disconnected));
			Assert.Null(aHost.DeviceName);

			aHost.ConnectService();
			Assert.Equal(HHDHostState.Connecting, aHost.State);
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Connected));
			Assert.Equal(new[] { HHDHostState.Disconnected, HHDHostState.Connecting, HHDHostState.Connected }, m_vStates);
			Assert.Contains("chipTAN", aHost.DeviceName);
			Assert.Equal(HHDError.Success, aHost.DisconnectError);

			// host → reader (write with response), reader → host (indication), twice
			aHost.WriteCharacteristic(new byte[] { 0x10, 0x20, 0x30 });
			Assert.True(RunUntil(() => vAnswers.Count == 1));
			aHost.WriteCharacteristic(new byte[] { 0xFF, 0x00 });
			Assert.True(RunUntil(() => vAnswers.Count == 2));
			// The extra 0.1 s lets late or duplicate events arrive before the counts are checked.
			RunFor(0.1);
			Assert.Equal(new[] { 0, 1 }, vWrote);	// each write is confirmed before its answer arrives
			Assert.Equal(new byte[] { 0x10, 0x20, 0x30 }, vAnswers[0]);
			Assert.Equal(new byte[] { 0xFF, 0x00 }, vAnswers[1]);

			aHost.DisconnectService();
			Assert.Equal(HHDHostState.Disconnecting, aHost.State);
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Disconnected));
			Assert.Equal(HHDError.Cancelled, aHost.DisconnectError);
			// Writing while not connected throws.
			Assert.Throws<InvalidOperationException>(() => aHost.WriteCharacteristic(new byte[] { 1 }));

			// it connects again, and each answer arrives once
			aHost.ConnectService();
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Connected));
			aHost.WriteCharacteristic(new byte[] { 0x42 });
			Assert.True(RunUntil(() => vAnswers.Count == 3));
			RunFor(0.1);
			Assert.Equal(3, vAnswers.Count);
			Assert.Equal(new byte[] { 0x42 }, vAnswers[2]);
			aHost.DisposeHost();
			Assert.Equal(HHDHostState.NotPresent, aHost.State);
		}

		[Fact]
		public void Write_ToAnUnbondedReader_GivesBondingNeeded()
		{
			HHDHost aHost = _NewHost();
			int nWrote = 0, nAnswers = 0;
			aHost.WroteCharacteristic += (sender, e) => nWrote++;
			aHost.IndicateCharacteristic += (sender, e) => nAnswers++;
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Disconnected));
			aHost.ConnectService();
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Connected));
			// Clearing here makes m_vStates hold only the states after the failing write.
			m_vStates.Clear();

			// With the bonding error on, the write disconnects the host. Neither the write
			// confirmation nor an answer is raised.
			CBCentralManager.StandInBondingError = true;
			aHost.WriteCharacteristic(new byte[] { 0x01, 0x02 });
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Disconnected));
			RunFor(0.1);

			Assert.Equal(HHDError.BondingNeeded, aHost.DisconnectError);
			Assert.Equal(new[] { HHDHostState.Disconnecting, HHDHostState.Disconnected }, m_vStates);
			Assert.Equal(0, nWrote);
			Assert.Equal(0, nAnswers);
			aHost.DisposeHost();
		}

		[Fact]
		public void PoweredOffCentral_GivesOff()
		{
			// a central that is off from the start
			CBCentralManager.StandInPoweredOff = true;
			HHDHost aHost = _NewHost();
			// 0.2 s gives a power-on report time to arrive. None comes, so the state stays Off and
			// StateChanged never fires.
			RunFor(0.2);
			Assert.Equal(HHDHostState.Off, aHost.State);
			Assert.Empty(m_vStates);
			Assert.Null(aHost.DeviceName);
			Assert.Throws<InvalidOperationException>(() => aHost.ConnectService());

			// switched on: it can connect
			CBCentralManager.StandInPoweredOff = false;
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Disconnected));
			Assert.Equal(HHDError.Success, aHost.DisconnectError);
			aHost.ConnectService();
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Connected));
			m_vStates.Clear();

			// switched off while connected
			CBCentralManager.StandInPoweredOff = true;
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Off));
			RunFor(0.1);
			Assert.Equal(new[] { HHDHostState.Disconnecting, HHDHostState.Off }, m_vStates);
			Assert.Equal(HHDHostState.Off, aHost.State);
			Assert.Equal(HHDError.SwitchedOff, aHost.DisconnectError);
			Assert.Throws<InvalidOperationException>(() => aHost.WriteCharacteristic(new byte[] { 1 }));
			Assert.Throws<InvalidOperationException>(() => aHost.ConnectService());

			// switched on again: it finds the reader again
			CBCentralManager.StandInPoweredOff = false;
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Disconnected));
			Assert.Equal(HHDError.Success, aHost.DisconnectError);
			byte[] vbAnswer = null;
			aHost.IndicateCharacteristic += (sender, e) => vbAnswer = e.CharacteristicData;
			aHost.ConnectService();
			Assert.True(RunUntil(() => aHost.State == HHDHostState.Connected));
			aHost.WriteCharacteristic(new byte[] { 0x07 });
			Assert.True(RunUntil(() => vbAnswer != null));
			Assert.Equal(new byte[] { 0x07 }, vbAnswer);
			aHost.DisposeHost();
		}

		HHDHost _NewHost()
		{
			var aHost = new HHDHost();
			// The handler reads State when the event fires, so m_vStates holds the sequence of
			// states in order.
			aHost.StateChanged += (sender, e) => m_vStates.Add(aHost.State);
			return aHost;
		}

		/// <summary>Runs the main queue (where CoreBluetooth answers) until fDone holds; false after 5 seconds.</summary>
		static bool RunUntil(Func<bool> fDone)
		{
			// The 5 s limit turns a state that is never reached into a failed assert instead of a
			// hang.
			DateTime dtEnd = DateTime.UtcNow.AddSeconds(5);
			while (!fDone()) {
				if (DateTime.UtcNow > dtEnd) {
					return false;
				}
				// The loop runs in 10 ms slices so fDone is checked between them.
				NSRunLoop.Main.RunUntil(NSDate.FromTimeIntervalSinceNow(0.01));
			}
			return true;
		}

		/// <summary>Runs the main queue for the given seconds.</summary>
		static void RunFor(double dSeconds)
		{
			NSRunLoop.Main.RunUntil(NSDate.FromTimeIntervalSinceNow(dSeconds));
		}
	}
}
