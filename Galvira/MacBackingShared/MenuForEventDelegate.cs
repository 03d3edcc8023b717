using AppKit;

namespace Galvira.MacBackingShared
{
	/// <summary>Gives the context menu of a table for a (right) mouse event.</summary>
	public delegate NSMenu MenuForEventDelegate(NSEvent aEvent);
}
