// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.IO;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>An image is a blank of a size: PNG files give their real size, everything else 32 × 32.</summary>
	public partial class NSImage : NSObject
	{
		static readonly CGSize s_aDefaultSize = new CGSize(32, 32);

		public NSImage() { }
		public NSImage(CGSize aSize) { Size = aSize; }
		public NSImage(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("Image file not found", fileName);
			Name = Path.GetFileNameWithoutExtension(fileName);
			m_vData = File.ReadAllBytes(fileName);
			Size = SizeOf(m_vData);
		}
		public NSImage(NSData data) { m_vData = data.ToArray(); Size = SizeOf(m_vData); }
		public NSImage(NSUrl url) : this(url.Path) { }

		public static NSImage FromStream(Stream stream)
		{
			using var aMem = new MemoryStream();
			stream.CopyTo(aMem);
			byte[] vData = aMem.ToArray();
			return new NSImage { m_vData = vData, Size = SizeOf(vData) };
		}
		public static NSImage FromFile(string path) => File.Exists(path) ? new NSImage(path) : null;

		/// <summary>A named image from the main bundle (or a system image "NS…"); null when there is none.</summary>
		public static NSImage ImageNamed(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			if (name.StartsWith("NS", StringComparison.Ordinal) && Enum.TryParse(name.Substring(2), out NSImageName _))
				return new NSImage(s_aDefaultSize) { Name = name, Template = name.EndsWith("Template", StringComparison.Ordinal) };
			string sPath = NSBundle.MainBundle.PathForImageResource(name);
			if (sPath == null)
				return null;
			var aImage = new NSImage(sPath) { Name = name };
			aImage.Template = name.EndsWith("Template", StringComparison.Ordinal);
			return aImage;
		}
		public static NSImage ImageNamed(NSImageName name)
		{
			string sName = "NS" + name;
			CGSize aSize = name == NSImageName.ApplicationIcon ? new CGSize(128, 128) : name == NSImageName.Caution ? new CGSize(64, 64) : new CGSize(11, 11);
			return new NSImage(aSize) { Name = sName, Template = sName.EndsWith("Template", StringComparison.Ordinal) };
		}

		/// <summary>The bytes the image was made from (null for a drawn or named image).</summary>
		byte[] m_vData;
		internal byte[] SourceData => m_vData;

		public virtual CGSize Size { get; set; } = s_aDefaultSize;

		/// <summary>The image's data: the bytes it was read from, else a blank PNG of its size (nothing is drawn here).</summary>
		public NSData AsTiff() => NSData.FromArray(m_vData ?? BlankPng.Create((int)Math.Ceiling((double)Size.Width), (int)Math.Ceiling((double)Size.Height)));
		public string Name { get; set; }
		public bool Template { get; set; }
		/// <summary>
		/// Always true in this stub, while AppKit gives false when the image's data cannot be
		/// drawn.
		/// </summary>
		public bool IsValid => true;
		public string AccessibilityDescription { get; set; }

		public NSImage Copy() => new NSImage(Size) { Name = Name, Template = Template, m_vData = m_vData };
		/// <summary>
		/// LockFocus, UnlockFocus and every Draw overload do nothing in this stub, whereas AppKit
		/// sets up drawing into the image and renders it.
		/// </summary>
		public void LockFocus() { }
		public void UnlockFocus() { }
		public void Draw(CGRect rect) { }
		public void Draw(CGPoint point, CGRect fromRect, NSCompositingOperation op, nfloat fraction) { }
		public void Draw(CGRect dstRect, CGRect srcRect, NSCompositingOperation operation, nfloat delta) { }
		public void Draw(CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha, bool respectContextIsFlipped, NSDictionary hints) { }
		public void DrawInRect(CGRect rect, CGRect fromRect, NSCompositingOperation op, nfloat fraction) { }

		/// <summary>Reads width and height from a PNG, GIF or JPEG header; 32 × 32 otherwise.</summary>
		static CGSize SizeOf(byte[] b)
		{
			try
			{
				if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
					return new CGSize(BE32(b, 16), BE32(b, 20));
				if (b.Length > 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
					return new CGSize(b[6] | b[7] << 8, b[8] | b[9] << 8);
				if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
				{
					int i = 2;
					while (i + 9 < b.Length)
					{
						if (b[i] != 0xFF) break;
						byte nMarker = b[i + 1];
						int nLen = b[i + 2] << 8 | b[i + 3];
						if (nMarker >= 0xC0 && nMarker <= 0xCF && nMarker != 0xC4 && nMarker != 0xC8 && nMarker != 0xCC)
							return new CGSize(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
						i += 2 + nLen;
					}
				}
			}
			catch (IndexOutOfRangeException)
			{
			}
			return s_aDefaultSize;
		}

		static int BE32(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
	}

	public enum NSBitmapImageFileType : ulong
	{
		Tiff = 0,
		Bmp = 1,
		Gif = 2,
		Jpeg = 3,
		Png = 4,
		Jpeg2000 = 5,
	}

	/// <summary>A bitmap of image data; it hands the data back as it got it (no conversion is done here).</summary>
	public class NSBitmapImageRep : NSObject
	{
		readonly byte[] m_vData;

		public NSBitmapImageRep(NSData data) { m_vData = data?.ToArray() ?? throw new ArgumentNullException(nameof(data)); }

		/// <summary>
		/// Both overloads ignore storageType and properties in this stub, unlike AppKit, which
		/// encodes the bitmap in the requested file type.
		/// </summary>
		public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType, NSDictionary properties) => NSData.FromArray(m_vData);
		public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType) => NSData.FromArray(m_vData);
	}

	/// <summary>Writes a transparent PNG of a size.</summary>
	static class BlankPng
	{
		public static byte[] Create(int nWidth, int nHeight)
		{
			nWidth = Math.Max(1, nWidth);
			nHeight = Math.Max(1, nHeight);
			using var aOut = new MemoryStream();
			aOut.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var vHeader = new byte[13];
			Put32(vHeader, 0, nWidth);
			Put32(vHeader, 4, nHeight);
			vHeader[8] = 8;   // bit depth
			vHeader[9] = 6;   // RGBA
			Chunk(aOut, "IHDR", vHeader);
			using (var aRaw = new MemoryStream())
			{
				using (var aZip = new System.IO.Compression.ZLibStream(aRaw, System.IO.Compression.CompressionLevel.Fastest, true))
				{
					var vRow = new byte[1 + nWidth * 4];
					for (int y = 0; y < nHeight; y++)
						aZip.Write(vRow, 0, vRow.Length);
				}
				Chunk(aOut, "IDAT", aRaw.ToArray());
			}
			Chunk(aOut, "IEND", new byte[0]);
			return aOut.ToArray();
		}

		static void Put32(byte[] b, int i, int n) { b[i] = (byte)(n >> 24); b[i + 1] = (byte)(n >> 16); b[i + 2] = (byte)(n >> 8); b[i + 3] = (byte)n; }

		static void Chunk(Stream aOut, string sType, byte[] vData)
		{
			var vLen = new byte[4];
			Put32(vLen, 0, vData.Length);
			aOut.Write(vLen);
			byte[] vType = System.Text.Encoding.ASCII.GetBytes(sType);
			aOut.Write(vType);
			aOut.Write(vData);
			uint nCrc = Crc(Crc(0xFFFFFFFF, vType), vData) ^ 0xFFFFFFFF;
			var vCrc = new byte[4];
			Put32(vCrc, 0, (int)nCrc);
			aOut.Write(vCrc);
		}

		static uint Crc(uint nCrc, byte[] vData)
		{
			foreach (byte b in vData)
			{
				nCrc ^= b;
				for (int k = 0; k < 8; k++)
					nCrc = (nCrc & 1) != 0 ? 0xEDB88320 ^ (nCrc >> 1) : nCrc >> 1;
			}
			return nCrc;
		}
	}
}
