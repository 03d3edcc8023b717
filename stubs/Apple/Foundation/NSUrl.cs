// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.IO;

namespace Foundation
{
	public partial class NSUrl : NSObject
	{
		public NSUrl(string urlString)
		{
			AbsoluteString = urlString ?? throw new ArgumentNullException(nameof(urlString));
		}

		NSUrl(string urlString, string path) : this(urlString) { m_sPath = path; }

		readonly string m_sPath;

		/// <summary>A file URL for a local path.</summary>
		public static NSUrl FromFilename(string path)
		{
			string sFull = System.IO.Path.GetFullPath(path);
			return new NSUrl(new Uri(sFull).AbsoluteUri, sFull);
		}
		public static NSUrl CreateFileUrl(string path, bool isDir, NSUrl relativeToUrl) => FromFilename(path);
		public static NSUrl FromString(string s) => new NSUrl(s);

		public string AbsoluteString { get; }
		public string Path => m_sPath ?? (Uri.TryCreate(AbsoluteString, UriKind.Absolute, out Uri u) ? Uri.UnescapeDataString(u.AbsolutePath) : AbsoluteString);
		public string Scheme => Uri.TryCreate(AbsoluteString, UriKind.Absolute, out Uri u) ? u.Scheme : null;
		public bool IsFileUrl => m_sPath != null || Scheme == "file";
		public string LastPathComponent => System.IO.Path.GetFileName(Path.TrimEnd('/'));
		public string PathExtension => System.IO.Path.GetExtension(Path).TrimStart('.');
		public override string Description => AbsoluteString;
		public override bool IsEqual(NSObject anObject) => anObject is NSUrl u && u.AbsoluteString == AbsoluteString;
		public override int GetHashCode() => AbsoluteString.GetHashCode();

		public static implicit operator NSUrl(string s) => new NSUrl(s);
	}

	public class NSBundle : NSObject
	{
		NSBundle(string path) { BundlePath = path; }

		/// <summary>The program's output folder.</summary>
		public static NSBundle MainBundle { get; } = new NSBundle(AppContext.BaseDirectory.TrimEnd('/', '\\'));

		public string BundlePath { get; }
		public string ResourcePath => BundlePath;
		public NSUrl BundleUrl => NSUrl.FromFilename(BundlePath);
		public NSDictionary InfoDictionary { get; } = new NSDictionary();
		public string BundleIdentifier => "BankingZV";

		/// <summary>Loads "nibName.xib" from the program's folder with the owner as File's Owner (the host's nib loader); false when there is no such file.</summary>
		public static bool LoadNib(string nibName, NSObject owner)
		{
			string sPath = AppKit.NibLoader.FindNib(nibName);
			if (sPath == null)
				return false;
			AppKit.NibLoader.Load(sPath, owner);
			return true;
		}

		public string PathForResource(string name, string ofType)
		{
			string sFile = string.IsNullOrEmpty(ofType) ? name : name + "." + ofType.TrimStart('.');
			return Find(sFile);
		}

		/// <summary>An image resource by name: tries the name itself and the usual image extensions, in the folder and under Resources.</summary>
		public string PathForImageResource(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			if (System.IO.Path.HasExtension(name) && Find(name) is string sFound)
				return sFound;
			foreach (string sExt in new[] { ".png", ".pdf", ".icns", ".jpg", ".jpeg", ".tiff", ".gif" })
			{
				string sPath = Find(name + "@2x" + sExt) ?? Find(name + sExt);
				if (sPath != null)
					return sPath;
			}
			return null;
		}

		string Find(string file)
		{
			foreach (string sDir in new[] { BundlePath, System.IO.Path.Combine(BundlePath, "Resources") })
			{
				string sPath = System.IO.Path.Combine(sDir, file);
				if (File.Exists(sPath))
					return sPath;
			}
			return null;
		}
	}
}
