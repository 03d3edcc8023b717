using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Forms.Elements
	{
	/// <summary>
	/// The pop-up button of the forms: a pop-up (not pull-down) list whose cell is a <see cref="PopUpButtonCell"/>.
	/// </summary>
	public class PopUpButton : NSPopUpButton
		{
		/// <summary>
		/// Creates an empty pop-up button.
		/// </summary>
		public PopUpButton()
			{
			// Both constructors set this so every instance is a pop-up list, never a pull-down
			// menu.
			PullsDown = false;
			}

		/// <summary>
		/// Creates an empty pop-up button with the given frame.
		/// </summary>
		public PopUpButton(CGRect aFrame) : base(aFrame)
			{
			PullsDown = false;
			}
		}
	}
