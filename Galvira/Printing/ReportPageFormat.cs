namespace Galvira.Printing
	{
	/// <summary>
	/// The paper a report is laid out on.
	/// </summary>
	public class ReportPageFormat
		{
		/// <summary>
		/// A4 paper, portrait.
		/// </summary>
		public static readonly ReportPageFormat DefaultPortraitA4 = new ReportPageFormat(210, 297);

		/// <summary>
		/// Creates a page format of this size.
		/// </summary>
		public ReportPageFormat(double nWidthMillimeter, double nHeightMillimeter)
			{
			WidthMillimeter = nWidthMillimeter;
			HeightMillimeter = nHeightMillimeter;
			}

		/// <summary>
		/// Width of the page in millimetres.
		/// </summary>
		public double WidthMillimeter { get; }

		/// <summary>
		/// Height of the page in millimetres.
		/// </summary>
		public double HeightMillimeter { get; }
		}
	}
