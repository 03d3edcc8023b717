// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An alert's content; its buttons answer 1000 + their index (the host runs it: RunModal, BeginSheet…).</summary>
	public partial class NSAlert : NSObject
	{
		readonly List<NSButton> m_aButtons = new List<NSButton>();
		NSPanel m_aWindow;

		public NSAlert() { }
		protected internal NSAlert(NativeHandle handle) : base(handle) { }

		public virtual string MessageText { get; set; } = "";
		public virtual string InformativeText { get; set; } = "";
		public virtual NSAlertStyle AlertStyle { get; set; } = NSAlertStyle.Warning;
		public virtual NSImage Icon { get; set; }
		public virtual NSView AccessoryView { get; set; }
		public virtual bool ShowsHelp { get; set; }
		public virtual string HelpAnchor { get; set; }
		public virtual bool ShowsSuppressionButton { get; set; }
		public virtual NSButton SuppressionButton { get; } = CreateSuppressionButton();
		public virtual NSButton[] Buttons => m_aButtons.ToArray();

		static NSButton CreateSuppressionButton()
		{
			var aButton = new NSButton { Title = "Do not show this message again" };
			aButton.SetButtonType(NSButtonType.Switch);
			return aButton;
		}

		/// <summary>Adds a button (tag 1000 + index); the first answers Return, one titled "Cancel" answers Escape.</summary>
		public virtual NSButton AddButton(string title)
		{
			// Only Return on the first button and Escape on one titled "Cancel" are set here;
			// AppKit also gives a later button titled "Don't Save" the key equivalent Command-D.
			var aButton = new NSButton { Title = title ?? "", Tag = 1000 + m_aButtons.Count };
			if (m_aButtons.Count == 0)
				aButton.KeyEquivalent = "\r";
			else if (title == "Cancel")
				aButton.KeyEquivalent = "\u001b";
			m_aButtons.Add(aButton);
			return aButton;
		}

		/// <summary>The alert's panel (made on first use).</summary>
		public virtual NSPanel Window
		{
			get
			{
				if (m_aWindow == null)
				{
					m_aWindow = new NSPanel(new CGRect(0, 0, 420, 150), NSWindowStyle.Titled | NSWindowStyle.DocModal, NSBackingStore.Buffered, false);
					m_aWindow.Title = "";
				}
				return m_aWindow;
			}
		}

		/// <summary>
		/// Empty here, unlike AppKit, where Layout arranges the alert's panel around its text,
		/// icon, buttons and accessory view.
		/// </summary>
		public virtual void Layout() { }

		public static NSAlert WithMessage(string message, string defaultButton, string alternateButton, string otherButton, string full)
		{
			var aAlert = new NSAlert { MessageText = message ?? "", InformativeText = full ?? "" };
			// Buttons get tags 1000 upward through AddButton, whereas AppKit's alert from this
			// call answers its default, alternate and other buttons with 1, 0 and -1.
			aAlert.AddButton(defaultButton ?? "OK");
			if (alternateButton != null) aAlert.AddButton(alternateButton);
			if (otherButton != null) aAlert.AddButton(otherButton);
			return aAlert;
		}
	}

	public delegate bool NSOpenSavePanelUrl(NSSavePanel panel, NSUrl url);

	public partial class NSSavePanel : NSPanel
	{
		public NSSavePanel() : base(new CGRect(0, 0, 640, 420), NSWindowStyle.Titled | NSWindowStyle.Resizable, NSBackingStore.Buffered, false) { }
		protected internal NSSavePanel(NativeHandle handle) : base(handle) { }

		public static NSSavePanel SavePanel => new NSSavePanel();

		public virtual NSUrl Url { get; protected set; }
		public virtual NSUrl DirectoryUrl { get; set; }
		public virtual string NameFieldStringValue { get; set; } = "";
		public virtual string NameFieldLabel { get; set; }
		public virtual string Message { get; set; }
		public virtual string Prompt { get; set; }
		public virtual bool CanCreateDirectories { get; set; }
		public virtual bool AllowsOtherFileTypes { get; set; }
		public virtual string[] AllowedFileTypes { get; set; }
		public virtual bool ShowsHiddenFiles { get; set; }
		public virtual bool ExtensionHidden { get; set; }
		public virtual bool CanSelectHiddenExtension { get; set; }
		public virtual bool TreatsFilePackagesAsDirectories { get; set; }
		public virtual NSView AccessoryView { get; set; }
		/// <summary>Asked whether a file may be chosen (nothing is greyed out here).</summary>
		public virtual NSOpenSavePanelUrl ShouldEnableUrl { get; set; }

		/// <summary>The path the user chose (the console's `choose /path`).</summary>
		internal virtual void HostSetChosenPath(string sPath)
		{
			Url = NSUrl.FromFilename(sPath);
			NameFieldStringValue = System.IO.Path.GetFileName(sPath);
		}
	}

	public partial class NSOpenPanel : NSSavePanel
	{
		public NSOpenPanel() { }
		protected internal NSOpenPanel(NativeHandle handle) : base(handle) { }

		public static NSOpenPanel OpenPanel => new NSOpenPanel();

		public virtual bool CanChooseFiles { get; set; } = true;
		public virtual bool CanChooseDirectories { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool ResolvesAliases { get; set; } = true;
		public virtual NSUrl[] Urls { get; private set; } = new NSUrl[0];

		internal override void HostSetChosenPath(string sPath)
		{
			base.HostSetChosenPath(sPath);
			Urls = new[] { Url };
		}
	}
}
