/*
 * Raises Tapped, with empty event arguments, after base handling of each mouse-up.
 */
using System;
using AppKit;

namespace Galvira.SuperWallet
{
	public class SwatRowView : NSView
	{
		public EventHandler Tapped;
		
		public override void MouseUp (NSEvent theEvent)
		{
			base.MouseUp (theEvent);

			if (Tapped != null) {
				Tapped (this, EventArgs.Empty);
			}
		}
	}
}
