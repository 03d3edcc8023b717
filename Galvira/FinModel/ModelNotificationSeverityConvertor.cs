using System;
using Galvira.AppBase;

namespace Galvira.FinModel
{
	/// <summary>The colours of a notification of a given weight, from the theme.</summary>
	/// <typeparam name="TColor">The platform's colour type</typeparam>
	public class ModelNotificationSeverityConvertor<TColor>
	{
		/// <summary>The colours for a weight.</summary>
		/// <param name="nSeverity">The weight</param>
		/// <param name="aTheme">The theme</param>
		public ModelNotificationSeverityConvertor(ModelNotificationSeverity nSeverity, AppThemeImplBase<TColor> aTheme)
		{
			switch (nSeverity)
			{
				case ModelNotificationSeverity.Hint:
					BackgroundColor = aTheme.ShinyMessageBrandingBackColor;
					IconColor = aTheme.ShinyMessageBrandingIconColor;
					TextColor = aTheme.ShinyMessageBrandingTextColor;
					break;
				case ModelNotificationSeverity.Warning:
				case ModelNotificationSeverity.Error:
					BackgroundColor = aTheme.ShinyColorBackgroundCard;
					IconColor = (nSeverity == ModelNotificationSeverity.Error) ? aTheme.ShinyColorIconError : aTheme.ShinyColorIconWarn;
					TextColor = aTheme.ShinyColorTextPrimary;
					break;
				default:
					BackgroundColor = aTheme.ShinyColorBackgroundCard;
					IconColor = aTheme.ShinyMessageInfoIconColor;
					TextColor = aTheme.ShinyColorTextPrimary;
					break;
			}
		}


		/// <summary>The background.</summary>
		public TColor BackgroundColor { get; }

		/// <summary>The icon's tint.</summary>
		public TColor IconColor { get; }

		/// <summary>The text colour.</summary>
		public TColor TextColor { get; }
	}
}
