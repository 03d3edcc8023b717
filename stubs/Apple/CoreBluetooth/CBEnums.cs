// Stand-in for Apple's CoreBluetooth framework (BankingZV runs on Linux): the enumerations of the central role.
using System;

namespace CoreBluetooth
{
	/// <summary>The state of a Bluetooth manager (CBManagerState).</summary>
	public enum CBManagerState : long
	{
		Unknown = 0,
		Resetting = 1,
		Unsupported = 2,
		Unauthorized = 3,
		PoweredOff = 4,
		PoweredOn = 5,
	}

	/// <summary>The connection state of a peripheral (CBPeripheralState).</summary>
	public enum CBPeripheralState : long
	{
		Disconnected = 0,
		Connecting = 1,
		Connected = 2,
		Disconnecting = 3,
	}

	/// <summary>How a characteristic's value is written (CBCharacteristicWriteType).</summary>
	public enum CBCharacteristicWriteType : long
	{
		WithResponse = 0,
		WithoutResponse = 1,
	}

	/// <summary>What a characteristic supports (CBCharacteristicProperties).</summary>
	[Flags]
	public enum CBCharacteristicProperties : ulong
	{
		Broadcast = 1,
		Read = 2,
		WriteWithoutResponse = 4,
		Write = 8,
		Notify = 16,
		Indicate = 32,
		AuthenticatedSignedWrites = 64,
		ExtendedProperties = 128,
		NotifyEncryptionRequired = 256,
		IndicateEncryptionRequired = 512,
	}

	/// <summary>Error codes of the domain "CBErrorDomain" (CBError).</summary>
	public enum CBError : long
	{
		Unknown = 0,
		InvalidParameters = 1,
		InvalidHandle = 2,
		NotConnected = 3,
		OutOfSpace = 4,
		OperationCancelled = 5,
		ConnectionTimeout = 6,
		PeripheralDisconnected = 7,
		UUIDNotAllowed = 8,
		AlreadyAdvertising = 9,
		ConnectionFailed = 10,
		ConnectionLimitReached = 11,
		UnknownDevice = 12,
		OperationNotSupported = 13,
	}

	/// <summary>ATT error codes of the domain "CBATTErrorDomain" (CBATTError).</summary>
	public enum CBATTError : long
	{
		Success = 0,
		InvalidHandle = 1,
		ReadNotPermitted = 2,
		WriteNotPermitted = 3,
		InvalidPdu = 4,
		InsufficientAuthentication = 5,
		RequestNotSupported = 6,
		InvalidOffset = 7,
		InsufficientAuthorization = 8,
		PrepareQueueFull = 9,
		AttributeNotFound = 10,
		AttributeNotLong = 11,
		InsufficientEncryptionKeySize = 12,
		InvalidAttributeValueLength = 13,
		UnlikelyError = 14,
		InsufficientEncryption = 15,
		UnsupportedGroupType = 16,
		InsufficientResources = 17,
	}
}
