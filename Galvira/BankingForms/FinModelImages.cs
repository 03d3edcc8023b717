using AppKit;
using CoreGraphics;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The banking images by name, from the image libraries of <see cref="FormIconsSourceCollection"/>:
	/// tool icons (monochrome, tinted), category icons, country icons and account cards.
	/// </summary>
	public static class FinModelImages
	{
		/// <summary>The library of the tool icons.</summary>
		public const string TOOLIMAGES = "BankingToolImages.bin";
		/// <summary>The library of the category icons.</summary>
		public const string CATEGORYIMAGES = "BankingCategoryImages.bin";
		/// <summary>The library of the country icons.</summary>
		public const string COUNTRYIMAGES = "CountryImages.bin";
		/// <summary>The library of the account cards.</summary>
		public const string CARDIMAGES = "BankingCardImages.bin";
		/// <summary>The card of an account without a card of its own.</summary>
		public const string DEFAULTCARD = "CardDefault";

		/// <summary>
		/// A tool icon, as it is in its library.
		/// </summary>
		public static NSImage GetToolImage(FormIconsSourceCollection vSources, string sIconName)
		{
			if (string.IsNullOrEmpty(sIconName))
			{
				return null;
			}
			return vSources.GetImage(TOOLIMAGES, sIconName) ?? vSources.GetImage(sIconName);
		}

		/// <summary>
		/// A tool icon tinted in a colour.
		/// </summary>
		public static NSImage GetToolImage(FormIconsSourceCollection vSources, string sIconName, NSColor aColor)
		{
			NSImage aImage = GetToolImage(vSources, sIconName);
			if (aImage == null || aColor == null)
			{
				return aImage;
			}
			return Image.TintImage(aImage, aColor);
		}

		/// <summary>
		/// A tool icon tinted in a colour, at most 18 points wide.
		/// </summary>
		public static NSImage GetToolImage18px(FormIconsSourceCollection vSources, string sIconName, NSColor aColor)
		{
			NSImage aImage = GetToolImage(vSources, sIconName, aColor);
			if (aImage != null && aImage.Size.Width > 18)
			{
				aImage = Image.Resize(aImage, new CGSize(18, 18));
			}
			return aImage;
		}

		/// <summary>
		/// A tool icon as a template image (the system tints it).
		/// </summary>
		public static NSImage GetToolTemplate(FormIconsSourceCollection vSources, string sIconName)
		{
			if (string.IsNullOrEmpty(sIconName))
			{
				return null;
			}
			NSImage aImage = vSources.GetTemplate(TOOLIMAGES, sIconName) ?? vSources.GetTemplate(sIconName);
			if (aImage != null)
			{
				aImage.Template = true;
			}
			return aImage;
		}

		/// <summary>
		/// The icon of a view (tool icon "View" + the view's name), tinted.
		/// </summary>
		public static NSImage GetViewImage(this FormIconsSourceCollection vSources, ViewID nViewID, NSColor aColor)
		{
			return GetToolImage(vSources, "View" + nViewID.ToString(), aColor);
		}

		/// <summary>
		/// A category icon, tinted.
		/// </summary>
		public static NSImage GetCategory(FormIconsSourceCollection vSources, string sIconName, NSColor aColor)
		{
			if (string.IsNullOrEmpty(sIconName))
			{
				return null;
			}
			NSImage aImage = vSources.GetImage(CATEGORYIMAGES, sIconName);
			if (aImage == null || aColor == null)
			{
				return aImage;
			}
			return Image.TintImage(aImage, aColor);
		}

		/// <summary>
		/// The icon of a country (ISO code): its flag, else the country library's icon.
		/// </summary>
		public static NSImage GetCountryImage(FormIconsSourceCollection vSources, string sCountryCode)
		{
			if (string.IsNullOrEmpty(sCountryCode))
			{
				return null;
			}
			return vSources.GetImage(FlagIconSource.ID, sCountryCode) ?? vSources.GetImage(COUNTRYIMAGES, sCountryCode);
		}

		/// <summary>
		/// An account card by its icon name (the default card for none).
		/// </summary>
		public static NSImage GetCard(FormIconsSourceCollection vSources, string sAcctIconName)
		{
			return vSources.GetImage(CARDIMAGES, string.IsNullOrEmpty(sAcctIconName) ? DEFAULTCARD : sAcctIconName);
		}

		/// <summary>
		/// An account card, cut to the card itself (the library's cards are drawn without a margin here).
		/// </summary>
		public static NSImage GetCardImageWithoutSpacing(FormIconsSourceCollection vSources, string sAcctIconName)
		{
			return GetCard(vSources, sAcctIconName);
		}

		/// <summary>
		/// The card of an account.
		/// </summary>
		public static NSImage GetImage(FormIconsSourceCollection vSources, Acct aAcct)
		{
			return GetCard(vSources, aAcct?.AcctIconName);
		}
	}
}
