using System;
using AppKit;

namespace Galvira.Forms.Elements
	{
	/// <summary>
	/// Base of the forms' pop-up button cells: a pop-up (not pull-down) cell that opens below the button.
	/// </summary>
	public class PopUpButtonCell : NSPopUpButtonCell
		{
		/// <summary>
		/// Creates an empty pop-up cell.
		/// </summary>
		public PopUpButtonCell()
			{
			// Set here so every subclass starts as a pop-up list with this menu edge.
			PullsDown = false;
			PreferredEdge = NSRectEdge.MaxYEdge;
			}
		}
	}
