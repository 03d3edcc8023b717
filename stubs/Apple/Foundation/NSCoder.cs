// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): the coder of archived objects (no archives here: the type lets the program's initWithCoder: constructors compile), Apple events and file versions.
using System;
using System.Collections.Generic;
using ObjCRuntime;

namespace Foundation
{
	/// <summary>An archive reader; the stand-in's nib loader doesn't use one (it constructs through (NativeHandle)).</summary>
	public class NSCoder : NSObject
	{
		public NSCoder() { }
	}

	public enum AEEventClass : uint
	{
		Internet = 0x4755524c,   // 'GURL'
		AppleEvent = 0x61657674, // 'aevt'
	}

	public enum AEEventID : uint
	{
		GetUrl = 0x4755524c,     // 'GURL'
		OpenApplication = 0x6f617070,
	}

	/// <summary>An Apple event's data: parameters by keyword; each holds a string here.</summary>
	public class NSAppleEventDescriptor : NSObject
	{
		readonly Dictionary<uint, NSAppleEventDescriptor> m_vParams = new Dictionary<uint, NSAppleEventDescriptor>();

		public NSAppleEventDescriptor() { }
		public NSAppleEventDescriptor(string stringValue) { StringValue = stringValue; }

		public static NSAppleEventDescriptor DescriptorWithString(string s) => new NSAppleEventDescriptor(s);

		public string StringValue { get; }
		public NSAppleEventDescriptor ParamDescriptorForKeyword(uint keyword) => m_vParams.TryGetValue(keyword, out var d) ? d : null;
		public void SetParamDescriptorforKeyword(NSAppleEventDescriptor descriptor, uint keyword) => m_vParams[keyword] = descriptor;
	}

	/// <summary>Keeps the Apple event handlers; no event arrives here unless a test sends one with StandInSendGetUrl.</summary>
	public class NSAppleEventManager : NSObject
	{
		readonly Dictionary<(AEEventClass, AEEventID), (NSObject Handler, Selector Selector)> m_vHandlers = new Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)>();

		NSAppleEventManager() { }

		public static NSAppleEventManager SharedAppleEventManager { get; } = new NSAppleEventManager();

		public void SetEventHandler(NSObject handler, Selector handleEventSelector, AEEventClass eventClass, AEEventID eventID)
			=> m_vHandlers[(eventClass, eventID)] = (handler, handleEventSelector);
		public void RemoveEventHandler(AEEventClass eventClass, AEEventID eventID) => m_vHandlers.Remove((eventClass, eventID));

		/// <summary>Sends a GetURL Apple event (as opening a link of the program's URL scheme does) to its handler; false when none is set. For tests.</summary>
		public static bool StandInSendGetUrl(string url)
		{
			if (!SharedAppleEventManager.m_vHandlers.TryGetValue((AEEventClass.Internet, AEEventID.GetUrl), out var h))
				return false;
			var aEvent = new NSAppleEventDescriptor();
			aEvent.SetParamDescriptorforKeyword(new NSAppleEventDescriptor(url), 0x2d2d2d2d);   // '----'
			System.Reflection.MethodInfo aMethod = AppKit.NSControl.FindActionMethod(h.Handler.GetType(), h.Selector.Name);
			if (aMethod == null)
				return false;
			aMethod.Invoke(h.Handler, new object[] { aEvent, new NSAppleEventDescriptor() });
			return true;
		}
	}

	/// <summary>File versions (iCloud's other versions of a document): a local file has only its current version here.</summary>
	public class NSFileVersion : NSObject
	{
		NSFileVersion(NSUrl url) { Url = url; }

		public NSUrl Url { get; }
		public static NSFileVersion GetCurrentVersion(NSUrl url) => url != null && url.IsFileUrl && System.IO.File.Exists(url.Path) ? new NSFileVersion(url) : null;
		/// <summary>
		/// Always empty here, whatever versions macOS keeps; RemoveOtherVersions then removes
		/// nothing and reports success.
		/// </summary>
		public static NSFileVersion[] GetOtherVersions(NSUrl url) => new NSFileVersion[0];
		public static bool RemoveOtherVersions(NSUrl url, out NSError outError)
		{
			outError = null;
			return true;
		}
	}
}
