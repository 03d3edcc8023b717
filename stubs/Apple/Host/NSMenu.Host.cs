// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): an open menu waits for the console's `pick` (NSMenu.PopUpMenu's host).
using System;

namespace AppKit
{
	public partial class NSMenu
	{
		/// <summary>Connects PopUpMenu to the console when the class is first used.</summary>
		static readonly bool s_fHostPopUpInstalled = _InstallHostPopUp();

		static bool _InstallHostPopUp()
		{
			if (PopUpHandler == null) {
				PopUpHandler = ConsoleHost.PopUpMenu;
			}
			return true;
		}
	}
}
