/*
 * Describes one entry of an image selector: an icon name, its display text and whether it is a
 * separator.
 */
namespace Galvira.Forms
{
	public class FormImageSelectorItem
	{
		public FormImageSelectorItem(string sIconName, string sPrimaryText, bool fIsSeparator = false)
		{
			m_sIconName = sIconName;
			m_sPrimaryText = sPrimaryText;
			m_fIsSeparator = fIsSeparator;
		}
		
		public string IconName
		{
			get { return m_sIconName; }
			// Internal setters let the selector edit its no-choice item in place.
			internal set { m_sIconName = value; }
		}
		
		public string PrimaryText
		{
			get { return m_sPrimaryText; }
			internal set { m_sPrimaryText = value; }
		}
		
		public bool IsSeparator
		{
			// Fixed at construction; there is no setter.
			get { return m_fIsSeparator; }
		}
		
		// Private data
		private string m_sIconName;
		private string m_sPrimaryText;
		private bool m_fIsSeparator;
	}
}
