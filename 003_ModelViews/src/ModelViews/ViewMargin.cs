using AppKit;
using CoreGraphics;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	public static class ViewMargin
	{
		public static NFloat TableLeftRightMargins = 0;
	}
}
