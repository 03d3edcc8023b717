using System;

namespace Galvira.Forms
	{
	/// <summary>
	/// A named look for form components: a component whose StyleTag names it takes its colours.
	/// Colours are hex strings ("#RRGGBB"); null or empty keeps the theme's colour.
	/// </summary>
	public class FormStyle
		{
		/// <summary>
		/// The tag by which components name the style (<see cref="FormPanelImpl.FindStyleByTag"/>).
		/// </summary>
		public string StyleTag { get; set; }

		/// <summary>
		/// The background colour of the component's main control, as hex.
		/// </summary>
		public string MainComponentBackgroundRGB { get; set; }

		/// <summary>
		/// The text colour of the component's main control, as hex.
		/// </summary>
		public string MainComponentForegroundRGB { get; set; }
		}
	}
