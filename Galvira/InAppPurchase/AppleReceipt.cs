/*
 * Reads an App Store receipt into a parsed data tree. The raw bytes go to CryDataObject.Parse, the
 * object returned by Find(4, true) is taken as the payload, and its value bytes are handed to
 * AppleReceiptPayload. Both Parse overloads catch exceptions, report them through sError and
 * return null instead of throwing.
 */
using System;
using System.Text;

using Foundation;
using Galvira.Crypto;

namespace Galvira.InAppPurchase
{
	// ---------------------------------------------------------
	/// <summary>
	/// Apple Receipt class.
	/// https://developer.apple.com/library/ios/releasenotes/General/ValidateAppStoreReceipt/Chapters/ReceiptFields.html#//apple_ref/doc/uid/TP40010573-CH106-SW1
	/// </summary>
	public class AppleReceipt
	{
		private CryDataObject		m_aReciept;
		private CryDataObject		m_aPayload;
		private AppleReceiptPayload	m_aPayloadTree;

		private AppleReceipt(byte[] vbByte)
		{
			m_aReciept		= CryDataObject.Parse(vbByte);
			// Any exception here, from a failed parse or a failed payload lookup, reaches the
			// Parse overloads that catch it.
			m_aPayload		= m_aReciept.Find(4, true);
			m_aPayloadTree	= new AppleReceiptPayload(m_aPayload.Value);
		}

		/// <summary>
		/// Parse a Reciept from the data.
		/// </summary>
		public static AppleReceipt Parse(byte[] vbBytem, out string sError)
		{
			sError = null;
			try
			{
				return new AppleReceipt(vbBytem);
			}
			catch (Exception x)
			{
				// sError receives the full exception text, including the stack trace.
				sError = x.ToString();
			}

			return null;
		}

		/// <summary>
		/// Parse a Reciept from data in a file.
		/// </summary>
		public static AppleReceipt Parse(string sUrl, out string sError)
		{
			sError = null;
			try
			{
				// sUrl is treated as a file path through FromFilename. When no data can be read,
				// the method returns null with the message below.
				NSData receiptData = NSData.FromUrl(Foundation.NSUrl.FromFilename(sUrl));
				if(receiptData == null)
				{
					sError = "Apple Reciept not available";
					return null;
				}

				NSDictionary	receiptRequest		= null;
				try
				{
					// The bytes are base64-encoded into a one-entry dictionary and decoded again
					// below, so the bytes finally parsed equal the file's contents.
					receiptRequest					= NSDictionary.FromObjectAndKey(new NSString(receiptData.GetBase64EncodedString(NSDataBase64EncodingOptions.None)), new NSString("receipt-data"));
				}
				catch(Exception) {}

				// If building the dictionary threw, the method returns null while sError is still
				// null.
				if(receiptRequest == null)
				{
					return null;
				}

				// The dictionary holds a single entry, so the loop returns on its first pass.
				foreach (var key in receiptRequest.Keys)
				{
					var		aRequest	= receiptRequest[key] as NSString;
					byte[]	vb			= Convert.FromBase64String(aRequest);
					return new AppleReceipt(vb);
				}
			}
			catch (Exception x)
			{
				sError = x.ToString();
			}

			return null;
		}

		/// <summary>
		/// Get the Payload part of the AppleReceipt.
		/// </summary>
		public AppleReceiptPayload Payload
		{
			get
			{
				return m_aPayloadTree;
			}
		}

		public override string ToString()
		{
			var		aSB = new StringBuilder();

			aSB.AppendLine("AppleReceipt\r\n{");
			// Without a payload tree the output is just the header and the braces.
			if(m_aPayloadTree != null)
			{
				aSB.AppendLine(m_aPayloadTree.ToString());
			}
			aSB.AppendLine("\r\n}");
			return aSB.ToString();
		}
	}// class AppleReceipt
}// namespace
