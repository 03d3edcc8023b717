using System;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// An item of a <see cref="ContextMenu"/>: executing it raises the menu's Activated event.
	/// </summary>
	public class ContextMenuItem : Command
	{
		private readonly ContextMenu m_aMenu;
		private readonly Func<object[], bool> m_fnIsEnabled;

		/// <summary>
		/// Creates an item of a menu.
		/// </summary>
		/// <param name="aMenu">The menu</param>
		/// <param name="sID">The item's ID (what the Activated handler tells apart)</param>
		/// <param name="sName">The item's title</param>
		/// <param name="fnIsEnabled">Whether the item is enabled for the selected objects (null: always)</param>
		public ContextMenuItem(ContextMenu aMenu, string sID, string sName, Func<object[], bool> fnIsEnabled = null)
			: base(sID, aMenu?.OwnerFormHost, CommandType.Command)
		{
			m_aMenu = aMenu;
			m_fnIsEnabled = fnIsEnabled;
			Name = sName;
			SetEnabled(true);
		}

		/// <summary>
		/// Raises the menu's Activated event for the selected objects.
		/// </summary>
		/// <param name="aContext">The selected objects</param>
		public override void Execute(object aContext)
		{
			if (IsEnabled)
			{
				m_aMenu?.OnActivated(this, aContext);
			}
		}

		/// <summary>
		/// Enables the item for the selected objects.
		/// </summary>
		/// <param name="aContext">The selected objects</param>
		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_fnIsEnabled == null || m_fnIsEnabled(ContextMenu.ToArray(aContext)));
		}
	}
}
