/*
 * Resolves a FormMessageStyle into icon, background and text colors taken from a theme, generic
 * over the platform's color type. All three colors are fixed once in the constructor and are only
 * read afterwards through the properties.
 */
using AppKit;

using Galvira.AppBase;

namespace Galvira.Forms
{
    /// <summary>
    /// An instance cannot change after it is built; create a new one to switch style or theme.
    /// </summary>
    public class FormMessageStyleConvertor<TColor>
    {
        private FormMessageStyle m_nStyle;
        private AppThemeImplBase<TColor> m_aTheme;

        /// <summary>
        /// Set only in _SetStyle; the properties return these fields unchanged.
        /// </summary>
        private TColor m_aIconColor;

        private TColor m_aBackColor;
        private TColor m_aTextColor;

        public FormMessageStyleConvertor(FormMessageStyle nStyle, AppThemeImplBase<TColor> aTheme)
        {
            m_nStyle = nStyle;
            m_aTheme = aTheme;

            // Must run after the theme is stored, because every case reads from it.
            this._SetStyle();
        }

        public TColor IconColor
        {
            get
            {
                return m_aIconColor;
            }
        }

        public TColor TextColor
        {
            get
            {
                return m_aTextColor;
            }
        }

        public TColor BackgroundColor
        {
            get
            {
                return m_aBackColor;
            }
        }

        /// <summary>
        /// Reports the style the colors were derived from.
        /// </summary>
        public FormMessageStyle MessageStyle
        {
            get
            {
                return m_nStyle;
            }
        }

        private void _SetStyle()
        {
            switch (m_nStyle)
            {
                case FormMessageStyle.Branding:
                    m_aIconColor = m_aTheme.ShinyMessageBrandingIconColor;
                    m_aBackColor = m_aTheme.ShinyMessageBrandingBackColor;
                    m_aTextColor = m_aTheme.ShinyMessageBrandingTextColor;
                    break;

                case FormMessageStyle.Info:
                    m_aIconColor = m_aTheme.ShinyMessageInfoIconColor;
                    m_aBackColor = m_aTheme.ShinyMessageInfoBackColor;
                    m_aTextColor = m_aTheme.ShinyMessageInfoTextColor;
                    break;

                // None assigns no background, so BackgroundColor stays at the default value of
                // TColor.
                case FormMessageStyle.None:
                    m_aIconColor = m_aTheme.ShinyMessageNoneIconColor;
                    m_aTextColor = m_aTheme.ShinyMessageNoneTextColor;
                    break;

                case FormMessageStyle.Warn:
                    m_aIconColor = m_aTheme.ShinyMessageWarnIconColor;
                    m_aBackColor = m_aTheme.ShinyMessageWarnBackColor;
                    m_aTextColor = m_aTheme.ShinyMessageWarnTextColor;
                    break;

                case FormMessageStyle.Success:
                    // Success reuses its text color for the icon.
                    m_aIconColor = m_aTheme.ShinyMessageSuccessTextColor;
                    m_aBackColor = m_aTheme.ShinyMessageSuccessBackColor;
                    m_aTextColor = m_aTheme.ShinyMessageSuccessTextColor;
                    break;

                case FormMessageStyle.Error:
                    m_aIconColor = m_aTheme.ShinyMessageErrorIconColor;
                    m_aBackColor = m_aTheme.ShinyMessageErrorBackColor;
                    m_aTextColor = m_aTheme.ShinyMessageErrorTextColor;
                    break;

                // Any other style falls back to the theme's primary text and panel colors.
                default:
                    m_aIconColor = m_aTheme.ShinyColorTextPrimary;
                    m_aBackColor = m_aTheme.ShinyColorBackgroundPanel;
                    m_aTextColor = m_aTheme.ShinyColorTextPrimary;
                    break;
            }

            // When the theme gives no text color, the icon color stands in; for a value-type
            // TColor this test never matches.
            if(m_aTextColor == null)
            {
                m_aTextColor = m_aIconColor;
            }
        }
    }
}
