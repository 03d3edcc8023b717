/*
 * Holds the keys under which the account editor's texts are looked up, as string constants whose
 * value equals their own name, so callers name a key through an identifier instead of a literal.
 * Being const, each value is copied into the calling code when that code is compiled, so changing
 * a value needs those callers recompiled.
 */
namespace Galvira.MacBackingShared
{
	/// <summary>The text keys of the account editor (AcctsGroupsView): each constant is the name of its text in Text.resx.</summary>
	public static class TXT
	{
		/// <summary>
		/// Only the string value is the key: renaming a constant without its value leaves the
		/// looked-up key unchanged, and the value must match the resource name exactly, case
		/// included.
		/// </summary>
		public const string AcctsGroupsView_AcctsBodyText = "AcctsGroupsView_AcctsBodyText";
		public const string AcctsGroupsView_AcctsSubHeader = "AcctsGroupsView_AcctsSubHeader";
		public const string AcctsGroupsView_AddGroup = "AcctsGroupsView_AddGroup";
		public const string AcctsGroupsView_ColAcctName = "AcctsGroupsView_ColAcctName";
		public const string AcctsGroupsView_ColAddToBalance = "AcctsGroupsView_ColAddToBalance";
		public const string AcctsGroupsView_ColSync = "AcctsGroupsView_ColSync";
		public const string AcctsGroupsView_ColVisible = "AcctsGroupsView_ColVisible";
		/// <summary>
		/// The ContextMenu keys are separate entries from AddGroup and Delete, so each can carry
		/// its own text.
		/// </summary>
		public const string AcctsGroupsView_ContextMenuAddGroup = "AcctsGroupsView_ContextMenuAddGroup";
		public const string AcctsGroupsView_ContextMenuDelete = "AcctsGroupsView_ContextMenuDelete";
		public const string AcctsGroupsView_ContextMenuSettings = "AcctsGroupsView_ContextMenuSettings";
		public const string AcctsGroupsView_Delete = "AcctsGroupsView_Delete";
		public const string AcctsGroupsView_DownButton = "AcctsGroupsView_DownButton";
		public const string AcctsGroupsView_ResetGroupStandard = "AcctsGroupsView_ResetGroupStandard";
		/// <summary>
		/// The Selection and State keys come in pairs, the same name with and without the lowercase
		/// suffix off, in both the name and the value.
		/// </summary>
		public const string AcctsGroupsView_SelectionBalance = "AcctsGroupsView_SelectionBalance";
		public const string AcctsGroupsView_SelectionBalanceoff = "AcctsGroupsView_SelectionBalanceoff";
		public const string AcctsGroupsView_SelectionRefresh = "AcctsGroupsView_SelectionRefresh";
		public const string AcctsGroupsView_SelectionRefreshoff = "AcctsGroupsView_SelectionRefreshoff";
		public const string AcctsGroupsView_SelectionVisibility = "AcctsGroupsView_SelectionVisibility";
		public const string AcctsGroupsView_SelectionVisibilityoff = "AcctsGroupsView_SelectionVisibilityoff";
		public const string AcctsGroupsView_StateBalance = "AcctsGroupsView_StateBalance";
		public const string AcctsGroupsView_StateBalanceoff = "AcctsGroupsView_StateBalanceoff";
		public const string AcctsGroupsView_StateRefresh = "AcctsGroupsView_StateRefresh";
		public const string AcctsGroupsView_StateRefreshoff = "AcctsGroupsView_StateRefreshoff";
		public const string AcctsGroupsView_StateVisibility = "AcctsGroupsView_StateVisibility";
		public const string AcctsGroupsView_StateVisibilityoff = "AcctsGroupsView_StateVisibilityoff";
		public const string AcctsGroupsView_UpButton = "AcctsGroupsView_UpButton";
	}
}
