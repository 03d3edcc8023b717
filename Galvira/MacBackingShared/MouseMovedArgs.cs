/*
 * Carries the index of the item under the pointer and the pointer location in the collection
 * view's coordinates for the MouseMove event.
 */
using CoreGraphics;

namespace Galvira.MacBackingShared
{
	public class MouseMovedArgs
	{
		public int Index;
		public CGPoint Point;
	}
}
