// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
	/// <summary>Something that can be written to a pasteboard.</summary>
	public interface INSPasteboardWriting { }

	public partial class NSImage : INSPasteboardWriting { }

	public class NSPasteboardItem : NSObject, INSPasteboardWriting
	{
		readonly Dictionary<string, string> m_aValues = new Dictionary<string, string>();

		public virtual string[] Types => m_aValues.Keys.ToArray();
		public virtual bool SetStringForType(string value, string type) { m_aValues[type] = value; return true; }
		public virtual string GetStringForType(string type) => m_aValues.TryGetValue(type, out string s) ? s : null;
	}

	/// <summary>A pasteboard kept in memory.</summary>
	public class NSPasteboard : NSObject
	{
		readonly List<INSPasteboardWriting> m_aObjects = new List<INSPasteboardWriting>();

		/// <summary>
		/// Lives only in this process's memory, so nothing is shared with other applications,
		/// unlike AppKit's general pasteboard, which is system-wide.
		/// </summary>
		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();

		public static NSPasteboard CreateWithUniqueName() => new NSPasteboard();

		public virtual nint ChangeCount { get; private set; }
		public virtual nint ClearContents() { m_aObjects.Clear(); return ++ChangeCount; }
		public virtual bool WriteObjects(INSPasteboardWriting[] objects) { m_aObjects.AddRange(objects); ChangeCount++; return true; }
		/// <summary>
		/// Only objects written as an NSPasteboardItem appear here. An NSImage written to this stub
		/// gives no item or type, whereas AppKit turns each written object into pasteboard items.
		/// </summary>
		public virtual NSPasteboardItem[] PasteboardItems => m_aObjects.OfType<NSPasteboardItem>().ToArray();
		public virtual string[] Types => PasteboardItems.SelectMany(i => i.Types).Distinct().ToArray();
		public virtual string GetStringForType(string dataType) => PasteboardItems.Select(i => i.GetStringForType(dataType)).FirstOrDefault(s => s != null);
		public virtual bool SetStringForType(string str, string dataType)
		{
			var aItem = new NSPasteboardItem();
			aItem.SetStringForType(str, dataType);
			m_aObjects.Add(aItem);
			ChangeCount++;
			return true;
		}
		/// <summary>What was written (for tests and the console).</summary>
		internal IReadOnlyList<INSPasteboardWriting> Objects => m_aObjects;
	}

	/// <summary>What a drag carries to its destination.</summary>
	public interface INSDraggingInfo
	{
		NSPasteboard DraggingPasteboard { get; }
		NSObject DraggingSource { get; }
		NSDragOperation DraggingSourceOperationMask { get; }
		NSWindow DraggingDestinationWindow { get; }
	}
}
