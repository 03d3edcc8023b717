namespace Galvira.AppBase
	{
	/// <summary>
	/// The kinds of font that the theme hands out (<see cref="AppThemeImplBase{TColor}.GetFont"/>).
	/// Several names stand for the same size; the callers grew up with different naming styles.
	/// </summary>
	public enum AppThemeFonts
		{
		/// <summary>Small text (11 pt).</summary>
		Small,
		/// <summary>Caption (11 pt).</summary>
		Caption01,
		/// <summary>Secondary line of a two-line item (11 pt).</summary>
		MediumSubText,
		/// <summary>Error text below a field (11 pt).</summary>
		FIELD_ERROR,
		/// <summary>Regular text (13 pt).</summary>
		Regular,
		/// <summary>Normal text (13 pt).</summary>
		Normal,
		/// <summary>Normal regular text (13 pt).</summary>
		NormalRegular,
		/// <summary>Text of form controls (13 pt).</summary>
		BasicText,
		/// <summary>Body text (13 pt).</summary>
		Text,
		/// <summary>Plain body text (13 pt).</summary>
		BodyPlain,
		/// <summary>Primary line of a two-line item (13 pt).</summary>
		MediumText,
		/// <summary>Primary text (13 pt).</summary>
		PRIMARY,
		/// <summary>Text of the third size step (13 pt).</summary>
		_3,
		/// <summary>Bold medium text (13 pt, bold).</summary>
		NormalMediumBold,
		/// <summary>Header of a group (13 pt, bold).</summary>
		GROUPHEADER,
		/// <summary>Large text (15 pt).</summary>
		Large,
		/// <summary>Big text (15 pt).</summary>
		TextBig,
		/// <summary>Medium header (15 pt).</summary>
		MediumHeader,
		/// <summary>Tool tip (11 pt).</summary>
		ToolTip,
		/// <summary>Second line of a list item (11 pt).</summary>
		ListSubtitle,
		/// <summary>Small label (11 pt).</summary>
		Label2,
		/// <summary>Between small and normal (12 pt).</summary>
		MediumSmall,
		/// <summary>Text of a text field (13 pt).</summary>
		TextField,
		/// <summary>First line of a list item (13 pt).</summary>
		ListTitle,
		/// <summary>Normal size (13 pt).</summary>
		NormalSize,
		/// <summary>Header (15 pt, bold).</summary>
		Header,
		/// <summary>Heading (15 pt, bold).</summary>
		Heading,
		/// <summary>Big text (17 pt).</summary>
		Big,
		/// <summary>Big bold text (17 pt, bold).</summary>
		BigBold,
		}
	}
