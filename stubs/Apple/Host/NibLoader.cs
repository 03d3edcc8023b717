// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the nib loader. It reads the few parts of an Interface Builder `.xib` file (XML) that the program's nibs use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Loads "name.xib" from the program's folder: creates its objects (by tag or by the [Register] name in customClass),
	/// reads frames, titles and a few flags, builds the view and menu trees, connects outlets and actions
	/// (File's Owner -2 is the loading object, -3 the application, -1 the first responder: a nil target),
	/// makes a `menu systemMenu="main"` the main menu, then runs AwakeFromNib on each created object and the owner.
	/// </summary>
	internal sealed class NibLoader
	{
		// ---- finding the file and the classes ----

		/// <summary>The path of "name.xib" in the program's folder (or below it), null when there is none.</summary>
		public static string FindNib(string sName)
		{
			if (string.IsNullOrEmpty(sName)) {
				return null;
			}
			string sFile = sName.EndsWith(".xib", StringComparison.OrdinalIgnoreCase) ? sName : sName + ".xib";
			if (Path.IsPathRooted(sFile)) {
				return File.Exists(sFile) ? sFile : null;
			}
			// Unlike AppKit, which loads the compiled .nib from the bundle's resources, this reads
			// the XML .xib itself. It looks first beside the program. When that fails, it takes
			// the shortest matching path anywhere below the program's folder.
			string sDir = AppContext.BaseDirectory;
			string sPath = Path.Combine(sDir, sFile);
			if (File.Exists(sPath)) {
				return sPath;
			}
			try {
				return Directory.EnumerateFiles(sDir, Path.GetFileName(sFile), SearchOption.AllDirectories).OrderBy(s => s.Length).FirstOrDefault();
			}
			catch (IOException) {
				return null;
			}
			catch (UnauthorizedAccessException) {
				return null;
			}
		}

		/// <summary>NSWindowController/NSViewController's loader: loads the nib with the controller as File's Owner; a missing nib is an error.</summary>
		public static void LoadForOwner(NSObject aOwner, string sName)
		{
			string sPath = FindNib(sName);
			if (sPath == null) {
				throw new InvalidOperationException($"Could not load the nib \"{sName}\": no {sName}.xib in {AppContext.BaseDirectory}");
			}
			Load(sPath, aOwner);
		}

		/// <summary>Loads the xib file with the owner as File's Owner; returns the top-level objects it created.</summary>
		public static NSObject[] Load(string sPath, NSObject aOwner)
		{
			var aLoader = new NibLoader(aOwner);
			return aLoader._Load(XDocument.Load(sPath));
		}

		static Dictionary<string, Type> s_vRegistered;
		static readonly object s_aLock = new object();

		/// <summary>The class a customClass names: its [Register] name first, then an Apple stand-in class of that name.</summary>
		static Type FindClass(string sName)
		{
			lock (s_aLock) {
				if (s_vRegistered == null || !s_vRegistered.ContainsKey(sName)) {
					s_vRegistered = new Dictionary<string, Type>();
					foreach (Assembly aAssembly in AppDomain.CurrentDomain.GetAssemblies()) {
						if (aAssembly.IsDynamic) {
							continue;
						}
						Type[] vTypes;
						try {
							vTypes = aAssembly.GetTypes();
						}
						catch (ReflectionTypeLoadException ex) {
							vTypes = ex.Types.Where(t => t != null).ToArray();
						}
						catch (Exception) {
							continue;
						}
						foreach (Type aType in vTypes) {
							RegisterAttribute aRegister;
							try {
								aRegister = aType.GetCustomAttribute<RegisterAttribute>(false);
							}
							catch (Exception) {
								continue;
							}
							if (aRegister != null && !string.IsNullOrEmpty(aRegister.Name)) {
								s_vRegistered[aRegister.Name] = aType;
							}
						}
					}
				}
				if (s_vRegistered.TryGetValue(sName, out Type aFound)) {
					return aFound;
				}
			}
			return AppleType(sName);
		}

		/// <summary>A stand-in class by its Objective-C name (NSButton, NSObject …).</summary>
		static Type AppleType(string sName)
		{
			Assembly aApple = typeof(NSObject).Assembly;
			foreach (string sNamespace in new[] { "AppKit", "Foundation" }) {
				Type aType = aApple.GetType(sNamespace + "." + sName);
				if (aType != null && typeof(NSObject).IsAssignableFrom(aType)) {
					return aType;
				}
			}
			return null;
		}

		/// <summary>The tags whose objects the loader creates, and their classes.</summary>
		static readonly Dictionary<string, Type> s_vTags = new Dictionary<string, Type>
		{
			["window"] = typeof(NSWindow),
			["view"] = typeof(NSView),
			["customView"] = typeof(NSView),
			["button"] = typeof(NSButton),
			["textField"] = typeof(NSTextField),
			["secureTextField"] = typeof(NSSecureTextField),
			["imageView"] = typeof(NSImageView),
			["menu"] = typeof(NSMenu),
			["menuItem"] = typeof(NSMenuItem),
			["scrollView"] = typeof(NSScrollView),
			["customObject"] = typeof(NSObject),
		};

		/// <summary>Creates an object through its (NativeHandle) constructor where it has one, else the parameterless one.</summary>
		static NSObject Construct(Type aType)
		{
			const BindingFlags nFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			ConstructorInfo aHandleCtor = aType.GetConstructor(nFlags, null, new[] { typeof(NativeHandle) }, null);
			if (aHandleCtor != null) {
				return (NSObject)aHandleCtor.Invoke(new object[] { NativeHandle.Zero });
			}
			ConstructorInfo aPlain = aType.GetConstructor(nFlags, null, Type.EmptyTypes, null);
			if (aPlain != null) {
				return (NSObject)aPlain.Invoke(null);
			}
			throw new InvalidOperationException($"nib: {aType.FullName} has neither a (NativeHandle) nor a parameterless constructor");
		}

		// ---- one load ----

		readonly NSObject m_aOwner;
		readonly Dictionary<string, NSObject> m_vById = new Dictionary<string, NSObject>();
		readonly List<NSObject> m_vCreated = new List<NSObject>();
		readonly List<(XElement Element, NSObject Object)> m_vWithConnections = new List<(XElement, NSObject)>();

		NibLoader(NSObject aOwner)
		{
			m_aOwner = aOwner;
		}

		NSObject[] _Load(XDocument aDocument)
		{
			XElement aObjects = aDocument.Root?.Element("objects") ?? throw new InvalidDataException("nib: no <objects> element");
			NSApplication aApp = NSApplication.SharedApplication;
			m_vById["-2"] = m_aOwner ?? aApp;
			m_vById["-3"] = aApp;
			var vTop = new List<NSObject>();
			foreach (XElement e in aObjects.Elements()) {
				string sId = (string)e.Attribute("id");
				if (sId == "-1" || sId == "-2" || sId == "-3") {
					// First Responder, File's Owner, Application: not created, but their connections count
					if (sId != "-1") {
						_NoteConnections(e, m_vById[sId]);
					}
					continue;
				}
				NSObject aObject = _Create(e);
				if (aObject != null) {
					vTop.Add(aObject);
				}
			}
			// outlets and actions
			foreach ((XElement aElement, NSObject aSource) in m_vWithConnections) {
				foreach (XElement c in aElement.Element("connections").Elements()) {
					_Connect(c, aSource);
				}
			}
			// the windows the main nib shows at launch
			foreach (NSWindow aWindow in m_vVisibleAtLaunch) {
				aWindow.MakeKeyAndOrderFront(aApp);
			}
			foreach (NSObject aObject in m_vCreated) {
				aObject.AwakeFromNib();
			}
			if (m_aOwner != null && !m_vCreated.Contains(m_aOwner)) {
				m_aOwner.AwakeFromNib();
			}
			return vTop.ToArray();
		}

		readonly List<NSWindow> m_vVisibleAtLaunch = new List<NSWindow>();

		void _NoteConnections(XElement e, NSObject aObject)
		{
			if (e.Element("connections") != null) {
				m_vWithConnections.Add((e, aObject));
			}
		}

		/// <summary>True when the element is an object the loader creates.</summary>
		static bool _IsObject(XElement e)
		{
			if (e.Attribute("id") == null || e.Attribute("reference") != null) {
				return false;
			}
			string sTag = e.Name.LocalName;
			if (s_vTags.ContainsKey(sTag)) {
				return true;
			}
			if (sTag == "constraint" || sTag == "outlet" || sTag == "action" || sTag.EndsWith("Cell", StringComparison.Ordinal)) {
				return false;
			}
			// Some elements have neither a tag listed in s_vTags nor a customClass, for example a
			// tableView. They are never created here, whereas AppKit instantiates every object the
			// nib archives.
			return e.Attribute("customClass") != null;
		}

		/// <summary>Creates the element's object with its children; null when its class is unknown here.</summary>
		NSObject _Create(XElement e)
		{
			if (!_IsObject(e)) {
				return null;
			}
			string sTag = e.Name.LocalName;
			string sClass = (string)e.Attribute("customClass");
			Type aType = null;
			if (sClass != null) {
				aType = FindClass(sClass);
				if (aType == null) {
					// AppKit logs an unknown class and still creates the object as the class the
					// nib declares for it. Here the element and everything nested under it are
					// dropped. Outlets that point at them are then silently left unset.
					Console.Error.WriteLine($"nib: unknown class {sClass} (id {(string)e.Attribute("id")}); skipped");
					return null;
				}
			}
			else {
				aType = s_vTags[sTag];
			}
			NSObject aObject;
			if (sTag == "menuItem" && _Yes(e, "isSeparatorItem")) {
				aObject = NSMenuItem.SeparatorItem;
			}
			else {
				aObject = Construct(aType);
			}
			m_vById[(string)e.Attribute("id")] = aObject;
			m_vCreated.Add(aObject);
			_NoteConnections(e, aObject);

			switch (aObject)
			{
				case NSWindow aWindow:
					_FillWindow(e, aWindow);
					break;
				case NSView aView:
					_FillView(e, aView);
					break;
				case NSMenu aMenu:
					_FillMenu(e, aMenu);
					break;
				case NSMenuItem aItem:
					_FillMenuItem(e, aItem);
					break;
			}
			return aObject;
		}

		// ---- windows ----

		void _FillWindow(XElement e, NSWindow aWindow)
		{
			XElement aStyle = _Keyed(e, "windowStyleMask", "styleMask");
			if (aStyle != null) {
				NSWindowStyle nStyle = NSWindowStyle.Borderless;
				if (_Yes(aStyle, "titled")) nStyle |= NSWindowStyle.Titled;
				if (_Yes(aStyle, "closable")) nStyle |= NSWindowStyle.Closable;
				if (_Yes(aStyle, "miniaturizable")) nStyle |= NSWindowStyle.Miniaturizable;
				if (_Yes(aStyle, "resizable")) nStyle |= NSWindowStyle.Resizable;
				if (_Yes(aStyle, "fullSizeContentView")) nStyle |= NSWindowStyle.FullSizeContentView;
				aWindow.StyleMask = nStyle;
			}
			if (e.Attribute("title") != null) {
				aWindow.Title = (string)e.Attribute("title");
			}
			if (e.Attribute("releasedWhenClosed") != null) {
				aWindow.ReleasedWhenClosed = _Yes(e, "releasedWhenClosed");
			}
			if (_Rect(e, "contentRect") is CGRect aContent) {
				aWindow.SetFrame(aWindow.FrameRectFor(aContent), false);
			}
			XElement aContentView = e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "contentView");
			if (aContentView != null && _Create(aContentView) is NSView aView) {
				aWindow.ContentView = aView;
			}
			if (m_aOwner is NSApplication && (string)e.Attribute("visibleAtLaunch") != "NO") {
				m_vVisibleAtLaunch.Add(aWindow);
			}
		}

		// ---- views ----

		void _FillView(XElement e, NSView aView)
		{
			if (_Rect(e, "frame") is CGRect aFrame) {
				aView.Frame = aFrame;
			}
			if (_Yes(e, "hidden")) {
				aView.Hidden = true;
			}
			if (e.Attribute("toolTip") != null) {
				aView.ToolTip = (string)e.Attribute("toolTip");
			}
			if (e.Attribute("tag") != null) {
				aView.Tag = _Int(e, "tag");
			}
			XElement aMask = _Keyed(e, "autoresizingMask", "autoresizingMask");
			if (aMask != null) {
				NSViewResizingMask nMask = NSViewResizingMask.NotSizable;
				if (_Yes(aMask, "flexibleMinX")) nMask |= NSViewResizingMask.MinXMargin;
				if (_Yes(aMask, "widthSizable")) nMask |= NSViewResizingMask.WidthSizable;
				if (_Yes(aMask, "flexibleMaxX")) nMask |= NSViewResizingMask.MaxXMargin;
				if (_Yes(aMask, "flexibleMinY")) nMask |= NSViewResizingMask.MinYMargin;
				if (_Yes(aMask, "heightSizable")) nMask |= NSViewResizingMask.HeightSizable;
				if (_Yes(aMask, "flexibleMaxY")) nMask |= NSViewResizingMask.MaxYMargin;
				aView.AutoresizingMask = nMask;
			}
			if (aView is NSControl aControl) {
				XElement aCell = e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell");
				if (aCell != null) {
					_FillCell(aCell, aControl);
				}
				if (_No(e, "enabled")) {
					aControl.Enabled = false;
				}
			}
			foreach (XElement c in e.Elements()) {
				string sKey = (string)c.Attribute("key");
				if (c.Name.LocalName == "subviews") {
					foreach (XElement s in c.Elements()) {
						if (_Create(s) is NSView aSub) {
							aView.AddSubview(aSub);
						}
					}
				}
				else if (aView is NSScrollView aScroll && sKey == "contentView") {
					// the clip view is the scroll view's own: only its document view comes from the nib
					XElement aDocument = c.Elements().FirstOrDefault(d => (string)d.Attribute("key") == "documentView");
					if (aDocument != null && _Create(aDocument) is NSView aDocumentView) {
						aScroll.DocumentView = aDocumentView;
					}
				}
				else if (aView is NSScrollView aScroll2 && sKey == "documentView") {
					if (_Create(c) is NSView aDocumentView) {
						aScroll2.DocumentView = aDocumentView;
					}
				}
				else if (sKey == "menu" && _Create(c) is NSMenu aMenu) {
					aView.Menu = aMenu;
				}
			}
		}

		/// <summary>A control's cell element: its title, placeholder, flags and image go to the control's own cell (the cell's id names that cell).</summary>
		void _FillCell(XElement e, NSControl aControl)
		{
			NSCell aCell = aControl.Cell;
			string sId = (string)e.Attribute("id");
			if (sId != null) {
				m_vById[sId] = aCell;
				_NoteConnections(e, aCell);
			}
			string sTitle = (string)e.Attribute("title");
			if (aControl is NSButton aButton) {
				switch ((string)e.Attribute("type"))
				{
					case "check": aButton.SetButtonType(NSButtonType.Switch); break;
					case "radio": aButton.SetButtonType(NSButtonType.Radio); break;
				}
				if (sTitle != null) {
					aButton.Title = sTitle;
				}
				if (e.Attribute("keyEquivalent") != null) {
					aButton.KeyEquivalent = (string)e.Attribute("keyEquivalent");
				}
				if ((string)e.Attribute("state") == "on") {
					aButton.State = NSCellStateValue.On;
				}
			}
			else if (aControl is NSTextField aField) {
				aField.Editable = _Yes(e, "editable");
				aField.Selectable = _Yes(e, "selectable") || aField.Editable;
				if (sTitle != null) {
					aField.StringValue = sTitle;
				}
				if (e.Attribute("placeholderString") != null) {
					aField.PlaceholderString = (string)e.Attribute("placeholderString");
				}
			}
			else if (sTitle != null) {
				aControl.StringValue = sTitle;
			}
			if (e.Attribute("image") != null) {
				NSImage aImage = NSImage.ImageNamed((string)e.Attribute("image"));
				if (aControl is NSImageView aImageView) {
					aImageView.Image = aImage;
				}
				else {
					aCell.Image = aImage;
				}
			}
			if (_No(e, "enabled")) {
				aControl.Enabled = false;
			}
			if (e.Attribute("tag") != null) {
				aCell.Tag = _Int(e, "tag");
			}
		}

		// ---- menus ----

		void _FillMenu(XElement e, NSMenu aMenu)
		{
			aMenu.Title = (string)e.Attribute("title") ?? string.Empty;
			if (_No(e, "autoenablesItems")) {
				aMenu.AutoEnablesItems = false;
			}
			foreach (XElement i in e.Element("items")?.Elements() ?? Enumerable.Empty<XElement>()) {
				if (_Create(i) is NSMenuItem aItem) {
					aMenu.AddItem(aItem);
				}
			}
			NSApplication aApp = NSApplication.SharedApplication;
			switch ((string)e.Attribute("systemMenu"))
			{
				case "main": aApp.MainMenu = aMenu; break;
				case "window": aApp.WindowsMenu = aMenu; break;
				case "services": aApp.ServicesMenu = aMenu; break;
				case "help": aApp.HelpMenu = aMenu; break;
			}
		}

		void _FillMenuItem(XElement e, NSMenuItem aItem)
		{
			if (aItem.IsSeparatorItem) {
				return;
			}
			aItem.Title = (string)e.Attribute("title") ?? string.Empty;
			aItem.KeyEquivalent = (string)e.Attribute("keyEquivalent") ?? string.Empty;
			XElement aMask = _Keyed(e, "modifierMask", "keyEquivalentModifierMask");
			if (aMask != null) {
				NSEventModifierMask nMask = 0;
				if (_Yes(aMask, "shift")) nMask |= NSEventModifierMask.ShiftKeyMask;
				if (_Yes(aMask, "control")) nMask |= NSEventModifierMask.ControlKeyMask;
				if (_Yes(aMask, "option")) nMask |= NSEventModifierMask.AlternateKeyMask;
				if (_Yes(aMask, "command")) nMask |= NSEventModifierMask.CommandKeyMask;
				aItem.KeyEquivalentModifierMask = nMask;
			}
			if (e.Attribute("tag") != null) {
				aItem.Tag = _Int(e, "tag");
			}
			if (_No(e, "enabled")) {
				aItem.Enabled = false;
			}
			if (_Yes(e, "hidden")) {
				aItem.Hidden = true;
			}
			if ((string)e.Attribute("state") == "on") {
				aItem.State = NSCellStateValue.On;
			}
			XElement aSubmenu = _Keyed(e, "menu", "submenu");
			if (aSubmenu != null && _Create(aSubmenu) is NSMenu aMenu) {
				aItem.Submenu = aMenu;
			}
		}

		// ---- connections ----

		void _Connect(XElement c, NSObject aSource)
		{
			switch (c.Name.LocalName)
			{
				case "outlet":
					{
						string sProperty = (string)c.Attribute("property");
						string sDestination = (string)c.Attribute("destination");
						if (sProperty == null || sDestination == null || !m_vById.TryGetValue(sDestination, out NSObject aDestination)) {
							return;   // an outlet to the first responder or to a skipped object
						}
						if (!SetOutlet(aSource, sProperty, aDestination)) {
							// A missing outlet is only reported on standard error, and loading
							// carries on. AppKit's key-value coding raises an
							// NSUnknownKeyException for an outlet key the owner does not have.
							Console.Error.WriteLine($"nib: {aSource.GetType().Name} has no outlet \"{sProperty}\" for a {aDestination.GetType().Name}");
						}
						return;
					}
				case "action":
					{
						string sSelector = (string)c.Attribute("selector");
						string sTarget = (string)c.Attribute("target");
						if (sSelector == null) {
							return;
						}
						NSObject aTarget = null;
						if (sTarget != null && sTarget != "-1") {
							m_vById.TryGetValue(sTarget, out aTarget);
						}
						var aSelector = new Selector(sSelector);
						switch (aSource)
						{
							case NSControl aControl:
								aControl.Target = aTarget;
								aControl.Action = aSelector;
								break;
							case NSMenuItem aItem:
								aItem.Target = aTarget;
								aItem.Action = aSelector;
								break;
							case NSCell aCell:
								aCell.Target = aTarget;
								aCell.Action = aSelector;
								break;
						}
						return;
					}
			}
		}

		/// <summary>
		/// Sets the outlet on the object: a property or field of that name (an [Outlet] first), else the capitalized
		/// name ("delegate" and "dataSource" as WeakDelegate / WeakDataSource first), whose type takes the value.
		/// </summary>
		internal static bool SetOutlet(NSObject aSource, string sName, NSObject aValue)
		{
			var vNames = new List<string> { sName };
			string sCapital = char.ToUpperInvariant(sName[0]) + sName.Substring(1);
			if (sName == "delegate" || sName == "dataSource") {
				vNames.Add("Weak" + sCapital);
			}
			vNames.Add(sCapital);
			const BindingFlags nFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (string sMember in vNames) {
				for (Type t = aSource.GetType(); t != null && t != typeof(object); t = t.BaseType) {
					PropertyInfo aProperty = t.GetProperty(sMember, nFlags);
					if (aProperty != null && aProperty.GetIndexParameters().Length == 0 && aProperty.PropertyType.IsInstanceOfType(aValue)) {
						MethodInfo aSetter = aProperty.GetSetMethod(true);
						if (aSetter != null) {
							aSetter.Invoke(aSource, new object[] { aValue });
							return true;
						}
					}
					FieldInfo aField = t.GetField(sMember, nFlags);
					if (aField != null && !aField.IsInitOnly && aField.FieldType.IsInstanceOfType(aValue)) {
						aField.SetValue(aSource, aValue);
						return true;
					}
				}
			}
			// an [Outlet("name")] / [Connect("name")] under another member name
			for (Type t = aSource.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				foreach (PropertyInfo aProperty in t.GetProperties(nFlags)) {
					string sExported = aProperty.GetCustomAttribute<OutletAttribute>()?.Selector ?? aProperty.GetCustomAttribute<ConnectAttribute>()?.Name;
					if (sExported == sName && aProperty.PropertyType.IsInstanceOfType(aValue) && aProperty.GetSetMethod(true) != null) {
						aProperty.GetSetMethod(true).Invoke(aSource, new object[] { aValue });
						return true;
					}
				}
			}
			return false;
		}

		// ---- attribute helpers ----

		static bool _Yes(XElement e, string sAttribute) => (string)e.Attribute(sAttribute) == "YES";
		static bool _No(XElement e, string sAttribute) => (string)e.Attribute(sAttribute) == "NO";

		static nint _Int(XElement e, string sAttribute)
			=> long.TryParse((string)e.Attribute(sAttribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out long n) ? (nint)n : 0;

		static XElement _Keyed(XElement e, string sTag, string sKey)
			=> e.Elements(sTag).FirstOrDefault(c => (string)c.Attribute("key") == sKey);

		static CGRect? _Rect(XElement e, string sKey)
		{
			XElement r = _Keyed(e, "rect", sKey);
			if (r == null) {
				return null;
			}
			return new CGRect(_Double(r, "x"), _Double(r, "y"), _Double(r, "width"), _Double(r, "height"));
		}

		static double _Double(XElement e, string sAttribute)
			=> double.TryParse((string)e.Attribute(sAttribute), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
	}
}
