namespace Galvira.BankingForms
{
	/// <summary>
	/// The context menu of the sidebar's accounts and groups.
	/// </summary>
	public class ContextMenuHome : ContextMenu
	{
		/// <summary>The menu's ID.</summary>
		public const string MENUID = "ContextMenuHome";

		/// <summary>The item that opens the editor of accounts and groups.</summary>
		public const string ITEMACCOUNTLIST = "ContextMenuItemHomeAccountList";

		/// <summary>
		/// Creates the menu of the banking window's sidebar.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public ContextMenuHome(IMainWindow aMainWindow) : base(MENUID, aMainWindow)
		{
			AddItem(ITEMACCOUNTLIST, Txt.Get("ContextMenuHome_AccountList"));
		}
	}
}
