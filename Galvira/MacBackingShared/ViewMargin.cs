/*
 * Holds one shared, writable margin value for the left and right edges of tables, starting at
 * zero.
 */
using AppKit;
using CoreGraphics;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using System.Runtime.InteropServices;

namespace Galvira.MacBackingShared
{
	public static class ViewMargin
	{
		public static NFloat TableLeftRightMargins = 0;
	}
}
