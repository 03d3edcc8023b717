using System;
using System.Collections;
using System.Collections.Generic;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A context menu of model objects: its items (<see cref="ContextMenuItem"/>) are enabled for the selected objects,
	/// and picking one raises <see cref="Activated"/> with the item and the selected objects.
	/// </summary>
	public class ContextMenu : CommandStrip
	{
		/// <summary>
		/// What an activated item hands on.
		/// </summary>
		public class ActivatedArgs : EventArgs
		{
			/// <summary>Creates the arguments.</summary>
			public ActivatedArgs(ContextMenuItem aMenuItem, object[] vSelectedObjects)
			{
				MenuItem = aMenuItem;
				SelectedObjects = vSelectedObjects ?? new object[0];
			}

			/// <summary>The picked item.</summary>
			public ContextMenuItem MenuItem { get; private set; }

			/// <summary>The objects the menu was opened for.</summary>
			public object[] SelectedObjects { get; private set; }
		}

		/// <summary>
		/// Raised when an item is picked.
		/// </summary>
		public event EventHandler<ActivatedArgs> Activated;

		/// <summary>
		/// Creates an empty context menu.
		/// </summary>
		/// <param name="sMenuID">The menu's ID</param>
		/// <param name="aFormHost">The host of the forms the items open</param>
		public ContextMenu(string sMenuID, IFormHost aFormHost) : base(sMenuID, aFormHost)
		{
		}

		/// <summary>
		/// Adds an item that the menu raises <see cref="Activated"/> for.
		/// </summary>
		/// <returns>The item</returns>
		public ContextMenuItem AddItem(string sID, string sName, Func<object[], bool> fnIsEnabled = null)
		{
			ContextMenuItem aItem = new ContextMenuItem(this, sID, sName, fnIsEnabled);
			Add(aItem);
			return aItem;
		}

		/// <summary>
		/// Enables the items for the selected objects.
		/// </summary>
		/// <param name="aContext">The selected objects (a list of model objects, or null)</param>
		public override void RefreshEnabledState(object aContext)
		{
			base.RefreshEnabledState(aContext);
		}

		/// <summary>
		/// Raises <see cref="Activated"/>.
		/// </summary>
		internal void OnActivated(ContextMenuItem aItem, object aContext)
		{
			Activated?.Invoke(this, new ActivatedArgs(aItem, ToArray(aContext)));
		}

		/// <summary>
		/// The selected objects of a context: an enumerable gives its elements, one object itself, null none.
		/// </summary>
		internal static object[] ToArray(object aContext)
		{
			if (aContext == null)
			{
				return new object[0];
			}
			if (aContext is object[] vArray)
			{
				return vArray;
			}
			if (aContext is IEnumerable vEnumerable && !(aContext is string))
			{
				List<object> vList = new List<object>();
				foreach (object aObject in vEnumerable)
				{
					vList.Add(aObject);
				}
				return vList.ToArray();
			}
			return new object[] { aContext };
		}
	}
}
