using System;
using System.Collections.Generic;
using System.Text;

namespace Galvira.Crypto
{
	/// <summary>
	/// One node of an ASN.1 structure read from its DER encoding (tag, length, value): a primitive node holds
	/// its content octets, a constructed node (SEQUENCE, SET, a constructed context tag such as PKCS#7's [0])
	/// holds its children. Tags are kept as their full identifier octets, so 0x02 is INTEGER, 0x04 OCTET STRING,
	/// 0x0C UTF8String, 0x16 IA5String, 0x30 SEQUENCE, 0x31 SET and 0xA0 the constructed [0].
	/// Lengths come in the short form (one octet below 0x80) or the long form (0x81…0x84 and that many octets).
	/// The constructed nodes of a PKCS#7 envelope, such as an App Store receipt, may also use BER's indefinite
	/// length (0x80, ended by two zero octets); that is read as well. Nothing is verified beyond the encoding.
	/// </summary>
	public sealed class CryDataObject
	{
		private const int TAG_INTEGER = 0x02;
		private const int TAG_ENUMERATED = 0x0A;
		private const int MAXDEPTH = 64;

		private static readonly CryDataObject[] g_vNoChildren = new CryDataObject[0];

		private readonly int m_nTag;
		private readonly bool m_fConstructed;
		private readonly byte[] m_vbValue;
		private readonly CryDataObject[] m_vChildren;


		private CryDataObject(int nTag, bool fConstructed, byte[] vbValue, CryDataObject[] vChildren)
		{
			m_nTag = nTag;
			m_fConstructed = fConstructed;
			m_vbValue = vbValue;
			m_vChildren = vChildren;
		}

		/// <summary>
		/// Reads the one ASN.1 element that the bytes encode, with all its descendants.
		/// Throws a FormatException when the bytes are not such an element (bad tag or length, cut short, bytes left over).
		/// </summary>
		public static CryDataObject Parse(byte[] vbData)
		{
			if (vbData == null)
			{
				throw new ArgumentNullException(nameof(vbData));
			}

			int nPos = 0;
			CryDataObject aNode = _ReadNode(vbData, ref nPos, vbData.Length, 0);
			if (nPos != vbData.Length)
			{
				throw new FormatException("DER: " + (vbData.Length - nPos) + " bytes after the element");
			}
			return aNode;
		}

		/// <summary>The full identifier octets of the tag (e.g. 0x30 for a SEQUENCE, 0x04 for an OCTET STRING).</summary>
		public int Tag
		{
			get { return m_nTag; }
		}

		/// <summary>True for a constructed node (its content is a list of nodes), false for a primitive one.</summary>
		public bool IsConstructed
		{
			get { return m_fConstructed; }
		}

		/// <summary>The content octets: a primitive node's value; for a constructed node, the encoding of its children.</summary>
		public byte[] Value
		{
			get { return (byte[])m_vbValue.Clone(); }
		}

		/// <summary>The children of a constructed node in their order; empty for a primitive node.</summary>
		public IReadOnlyList<CryDataObject> List
		{
			get { return m_vChildren; }
		}

		/// <summary>
		/// The first node below this one whose tag is nTag, in the order of the encoding (depth first):
		/// among all descendants when fRecursive, else among the children only. Null when there is none.
		/// </summary>
		public CryDataObject Find(int nTag, bool fRecursive)
		{
			foreach (CryDataObject aChild in m_vChildren)
			{
				if (aChild.m_nTag == nTag)
				{
					return aChild;
				}
				if (fRecursive)
				{
					CryDataObject aFound = aChild.Find(nTag, true);
					if (aFound != null)
					{
						return aFound;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The value of a primitive INTEGER (or ENUMERATED) node: big-endian two's complement.
		/// Throws a FormatException for any other node and an OverflowException when the value does not fit an int.
		/// </summary>
		public int GetIntegerValue()
		{
			if (m_fConstructed || (m_nTag != TAG_INTEGER && m_nTag != TAG_ENUMERATED))
			{
				throw new FormatException(String.Format("DER: tag 0x{0:X2} is not an INTEGER", m_nTag));
			}
			if (m_vbValue.Length == 0)
			{
				throw new FormatException("DER: an INTEGER without content");
			}

			long nValue = (sbyte)m_vbValue[0];
			for (int i = 1; i < m_vbValue.Length; i++)
			{
				if (nValue > Int32.MaxValue || nValue < Int32.MinValue)
				{
					throw new OverflowException("DER: the INTEGER does not fit an int");
				}
				nValue = (nValue << 8) | m_vbValue[i];
			}
			if (nValue > Int32.MaxValue || nValue < Int32.MinValue)
			{
				throw new OverflowException("DER: the INTEGER does not fit an int");
			}
			return (int)nValue;
		}

		/// <summary>
		/// The content of a primitive node as text in the given encoding (UTF8String, IA5String and the other string types).
		/// Throws a FormatException for a constructed node.
		/// </summary>
		public string GetStringValue(Encoding aEncoding)
		{
			if (aEncoding == null)
			{
				throw new ArgumentNullException(nameof(aEncoding));
			}
			if (m_fConstructed)
			{
				throw new FormatException(String.Format("DER: tag 0x{0:X2} is constructed, not a string", m_nTag));
			}
			return aEncoding.GetString(m_vbValue);
		}

		/// <summary>Tag, length and, for a constructed node, the number of children (for the debugger).</summary>
		public override string ToString()
		{
			return String.Format("DER 0x{0:X2} ({1} bytes{2})", m_nTag, m_vbValue.Length, m_fConstructed ? ", " + m_vChildren.Length + " children" : "");
		}

		// ---------------------------------------------------------------------
		// Reading

		/// <summary>Reads the node at nPos (within vbData up to nEnd) and moves nPos past it.</summary>
		private static CryDataObject _ReadNode(byte[] vbData, ref int nPos, int nEnd, int nDepth)
		{
			if (nDepth > MAXDEPTH)
			{
				throw new FormatException("DER: nested too deeply");
			}

			// identifier octets
			int nTag = _ReadByte(vbData, ref nPos, nEnd);
			bool fConstructed = (nTag & 0x20) != 0;
			if ((nTag & 0x1F) == 0x1F)
			{// high tag number form: base-128 octets follow, the last one without bit 8
				int nOctets = 0;
				int nNext;
				do
				{
					nNext = _ReadByte(vbData, ref nPos, nEnd);
					if (++nOctets > 3)
					{
						throw new FormatException("DER: tag number too large");
					}
					nTag = (nTag << 8) | nNext;
				}
				while ((nNext & 0x80) != 0);
			}

			// length octets
			int nLength = _ReadByte(vbData, ref nPos, nEnd);
			bool fIndefinite = false;
			if (nLength == 0x80)
			{
				if (!fConstructed)
				{
					throw new FormatException("DER: indefinite length on a primitive node");
				}
				fIndefinite = true;
			}
			else if (nLength > 0x80)
			{
				int nCount = nLength & 0x7F;
				if (nCount > 4)
				{
					throw new FormatException("DER: length of " + nCount + " octets");
				}
				long nLong = 0;
				for (int i = 0; i < nCount; i++)
				{
					nLong = (nLong << 8) | (uint)_ReadByte(vbData, ref nPos, nEnd);
				}
				if (nLong > Int32.MaxValue)
				{
					throw new FormatException("DER: length too large");
				}
				nLength = (int)nLong;
			}

			if (fIndefinite)
			{// children up to the end-of-contents octets 00 00
				int nStart = nPos;
				var vChildren = new List<CryDataObject>();
				while (true)
				{
					if (nPos + 2 <= nEnd && vbData[nPos] == 0 && vbData[nPos + 1] == 0)
					{
						break;
					}
					vChildren.Add(_ReadNode(vbData, ref nPos, nEnd, nDepth + 1));
				}
				byte[] vbContent = _Slice(vbData, nStart, nPos - nStart);
				nPos += 2;
				return new CryDataObject(nTag, true, vbContent, vChildren.ToArray());
			}

			if (nLength > nEnd - nPos)
			{
				throw new FormatException("DER: the content is cut short (" + nLength + " bytes announced, " + (nEnd - nPos) + " left)");
			}

			byte[] vbValue = _Slice(vbData, nPos, nLength);
			CryDataObject[] vNodes = g_vNoChildren;
			if (fConstructed)
			{
				int nChildPos = nPos;
				int nChildEnd = nPos + nLength;
				var vChildren = new List<CryDataObject>();
				while (nChildPos < nChildEnd)
				{
					vChildren.Add(_ReadNode(vbData, ref nChildPos, nChildEnd, nDepth + 1));
				}
				vNodes = vChildren.ToArray();
			}
			nPos += nLength;
			return new CryDataObject(nTag, fConstructed, vbValue, vNodes);
		}

		private static int _ReadByte(byte[] vbData, ref int nPos, int nEnd)
		{
			if (nPos >= nEnd)
			{
				throw new FormatException("DER: the data ends inside an element");
			}
			return vbData[nPos++];
		}

		private static byte[] _Slice(byte[] vbData, int nStart, int nLength)
		{
			var vb = new byte[nLength];
			Buffer.BlockCopy(vbData, nStart, vb, 0, nLength);
			return vb;
		}
	}
}
