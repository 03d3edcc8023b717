/*
 * Builds the AppKit views that model table cells show: category text cells, category and chevron
 * icon buttons, the dashed connector beside split statement entries, and image values for icon
 * columns. Each factory creates its view with a small placeholder frame and width/height
 * autoresizing, so the table stretches it to fill the cell. Every button here is the private
 * TableButton subclass, which refuses key-view focus. IsIcon and GetIcon recognise the same two
 * column identifiers, so a caller can check a column with IsIcon before asking GetIcon for its
 * value.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	public static class TableCellHelpers
	{
		/// <summary>
		/// Bit tested in the split flag to decide whether the dashed line gets its top part (hat);
		/// conSplitAfter decides the bottom part (feet) the same way.
		/// </summary>
		private const int conSplitBefore = 0x100;
		private const int conSplitAfter = 0x200;

		public static CategoryTableCellControl GetTableCategoryButton(string sCategory)
		{
			NSColor aColor = AppTheme.Get().ShinyColorTextPrimary;
			// The 10x10 frame is only a starting size; the autoresizing mask lets the cell stretch
			// it.
			CategoryTableCellControl aView = new CategoryTableCellControl(new System.Drawing.RectangleF(0, 0, 10, 10));
			aView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			aView.Alignment = NSTextAlignment.Left;
			aView.TextColor = aColor;
			aView.CategoryText = sCategory;
			return aView;
		}

		public static NSButton GetCategoryIconButton(string sIcon, string sTooltip)
		{
			// The tooltip text is passed into a localized format string, and the result becomes
			// both the tooltip and the accessibility label in GetImageButton.
			string sCategory = Txt.Format("TableCellHelpers_CategoryIconToolTip", sTooltip);
			NSColor aColor = AppTheme.Get().ShinyColorTextSecondary;
			NSImage aImage = FinModelImages.GetCategory(FormIconsSourceCollection.Singleton, sIcon, aColor);
			return GetImageButton(aImage, sCategory);
		}

		public static NSView GetSplitDashView(AcctStmtEntry aStmtEntry, AcctStmtEntrySplit aAcctStmtEntryFlag)
		{
			// Batch master entries get no dash, and hat and feet come from the flag bits alone.
			// For example, a flag with only 0x100 set draws a hat but no feet.
			bool skipDash = aStmtEntry.IsBatchMaster;
			bool skipHat = (((int)aAcctStmtEntryFlag) & conSplitBefore) == 0;
			bool skipFeet = (((int)aAcctStmtEntryFlag) & conSplitAfter) == 0;
			DashedLineView aView = new DashedLineView(new CGRect(0, 0, 10, 10));
			aView.HasDash = !skipDash;
			aView.HasHat = !skipHat;
			aView.HasFeet = !skipFeet;
			aView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			aView.ToolTip = aStmtEntry.Caption;
			return aView;
		}

		public static NSButton GetImageButton(NSImage aImage, string sToolTip = null)
		{
			// A null image falls back to a 24x24 frame, so the button still has a size.
			NFloat nWidth = (aImage == null) ? 24 : aImage.Size.Width;
			NFloat nHeight = (aImage == null) ? 24 : aImage.Size.Height;
			NSButton aButton = new TableButton(new CGRect(0, 0, nWidth, nHeight));
			aButton.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			aButton.BezelStyle = NSBezelStyle.ShadowlessSquare;
			aButton.Bordered = false;
			// An image that is present but not valid is left off, which leaves a blank borderless
			// button.
			if ((aImage != null) && aImage.IsValid)
			{
				aButton.Image = aImage;
			}
			aButton.Title = string.Empty;
			aButton.Alignment = NSTextAlignment.Left;
			if (!string.IsNullOrEmpty(sToolTip))
			{
				aButton.ToolTip = sToolTip;
				// The text also goes on the cell, so accessibility reads the same words as the
				// tooltip.
				aButton.Cell.AccessibilityLabel = sToolTip;
			}
			return aButton;
		}

		internal static NSButton GetChevronButton(ModelChevronType nChevronType)
		{
			// No chevron means no button, so callers must handle a null return.
			if (nChevronType == ModelChevronType.None)
			{
				return null;
			}

			NFloat conChevronSize = 24;
			NFloat nWidth = conChevronSize;
			NFloat nHeight = conChevronSize;
			string toolTip = ModelChevronConverter.GetToolTip(nChevronType);
			string iconName = ModelChevronConverter.GetIconName(nChevronType);

			NSButton aButton = new TableButton(new CGRect(0, 0, nWidth, nHeight));
			aButton.AutoresizingMask = NSViewResizingMask.WidthSizable |
										NSViewResizingMask.HeightSizable;
			aButton.BezelStyle = NSBezelStyle.ShadowlessSquare;
			aButton.Bordered = false;
			aButton.Title = string.Empty;
			aButton.Alignment = NSTextAlignment.Left;
			// ImageOnly keeps the empty title from taking space beside the 18px icon.
			aButton.ImagePosition = NSCellImagePosition.ImageOnly;
			aButton.ToolTip = toolTip;
			aButton.Image = FinModelImages.GetToolImage18px(FormIconsSourceCollection.Singleton, iconName, AppTheme.Get().ShinyColorTextSecondary);

			return aButton;
		}

		internal static bool IsIcon(string sIdentifer)
		{
			// These identifiers must match the ones GetIcon handles.
			if ((sIdentifer == "CountryIcon") || (sIdentifer == "Icon"))
			{
				return true;
			}
			return false;
		}

		internal static Object GetIcon(string sIdentifer, ModelObject aModelObject)
		{
			if (sIdentifer == "CountryIcon")
			{
				// The country column's table value is read as an icon name. A value that is not a
				// string becomes null here.
				string iconName = aModelObject.GetTableValue(sIdentifer) as string;
				NSImage image = FinModelImages.GetCountryImage(FormIconsSourceCollection.Singleton, iconName);
				// Country images get a VOffset of -2, while the generic icon below keeps the
				// default.
				return new ModelTableViewImage(image, null)
				{
					VOffset = -2
				};
			}
			else if (sIdentifer == "Icon")
			{
				NSColor aColor = AppTheme.Get().ShinyColorTextSecondary;
				// The generic icon carries the model object's IconText along with the image.
				return new ModelTableViewImage(BankingImages.GetModelIcon(aModelObject, aColor), aModelObject.IconText);
			}
			// Any other identifier gives null.
			return null;
		}

		/// <summary>
		/// Overriding CanBecomeKeyView to false keeps keyboard focus from tabbing onto buttons
		/// inside table cells.
		/// </summary>
		private class TableButton : NSButton
		{
			/// <summary>
			/// This constructor lets the runtime wrap an existing native instance.
			/// </summary>
			public TableButton(IntPtr handle) : base(handle)
			{
			}

			public TableButton(CGRect aFrame) : base(aFrame)
			{
			}

			public override bool CanBecomeKeyView
			{
				get { return false; }
			}
		}
	}
}
