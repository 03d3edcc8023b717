/*
 * Gathers several icon sources under names and resolves icons by asking them in registration
 * order, where the first non-null result wins. Every instance, including the shared Singleton
 * built at type initialisation, starts with the monochrome "FormImages.bin" library, and later
 * AddSource calls append more sources. Lookups by name go straight to one source, while plain
 * lookups search them all. The 18px and tinted variants then post-process whatever image the
 * search found.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using AppKit;
using CoreGraphics;

using Galvira.Mac;

namespace Galvira.Forms
{
    public class FormIconsSourceCollection : IFormIconsSource
    {
        public static FormIconsSourceCollection Singleton;

        /// <summary>
        /// Maps each source name to its IFormIconsSource; OrderedDictionary keeps insertion order,
        /// and that order sets lookup priority.
        /// </summary>
        private OrderedDictionary m_vList;

        /// <summary>
        /// The collection itself is not a monochrome library; tinting decisions use each member
        /// source's own flag.
        /// </summary>
        public bool IsMonoChromeLib
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Runs once before the type is first used, so Singleton exists whenever any static member
        /// is touched.
        /// </summary>
        static FormIconsSourceCollection()
        {
            Singleton = new FormIconsSourceCollection();
        }

        public FormIconsSourceCollection()
        {
            m_vList = new OrderedDictionary();
            this.AddSource("FormImages.bin", true); // AppLib
        }

        public void AddSource(string sName, IFormIconsSource aSource)
        {
            // A name that is already registered is ignored, so the first registration under that
            // name stays in effect.
            if(m_vList.Contains(sName))
            {
                return;
            }

            m_vList.Add(sName, aSource);
        }

        public void AddSource(string sName , bool fMonoChrome)
        {
            if (m_vList.Contains(sName))
            {
                return;
            }

            IFormIconsSource aSource = new FormIconsSource(sName, fMonoChrome);
            m_vList.Add(sName, aSource);
        }

        public NSImage GetImage(string sIcon)
        {
            // A source that lacks the icon returns null and the search moves on; null overall
            // means no source has it.
            foreach(IFormIconsSource aSource in m_vList.Values)
            {
                NSImage aIcon = aSource.GetImage(sIcon);
                if(aIcon != null)
                {
                    return aIcon;
                }
            }

            return null;
        }

        public NSImage GetImage18px(string sIcon)
        {
            NSImage aIcon = null;
            foreach (IFormIconsSource aSource in m_vList.Values)
            {
                aIcon = aSource.GetImage(sIcon);
                if (aIcon != null)
                {
                    break;
                }
            }

            if(aIcon != null)
            {
                // Only wider images are scaled, and always to a square 18×18; smaller ones are
                // returned as found.
                if(aIcon.Size.Width > 18)
                {
                    aIcon = Image.Resize(aIcon, new CGSize(18.0f, 18.0f));
                }
            }

            return aIcon;
        }

        public NSImage GetImage(FormAccessory nAccessory)
        {
            string sIcon = FormIconNames.GetIconName(nAccessory);
            // Accessory icons are looked up only in the built-in library, never in sources added
            // later.
            return this.GetImage("FormImages.bin", sIcon); // AppLib
        }

        public NSImage GetImage(FormAccessory nAccessory, NSColor aColor)
        {
            string sIcon = FormIconNames.GetIconName(nAccessory);
            return this.GetImage("FormImages.bin", sIcon, aColor); // AppLib
        }

        public NSImage GetImage(string sIcon, NSColor aTintColor)
        {
            NSImage aImage = null;
            bool fMonochrome = false;
            foreach (IFormIconsSource aSource in m_vList.Values)
            {
                // The flag is read from each source the loop visits. After the loop it belongs to
                // the source that supplied the image, or to the last source when none did.
                fMonochrome = aSource.IsMonoChromeLib;
                aImage = aSource.GetImage(sIcon);
                if (aImage != null)
                {
                    break;
                }
            }

            if (fMonochrome)
            {
                aImage = Galvira.Mac.Image.TintImage(aImage, aTintColor);
            }

            return aImage;
        }

        public NSImage GetImage(string sName, string sIcon)
        {
            IFormIconsSource aSource = this._GetSource(sName);
            if (aSource != null)
            {
                return aSource.GetImage(sIcon);
            }

            return null;
        }

        public NSImage GetImage(string sName, string sIcon, NSColor aTintColor)
        {
            NSImage aImage = null;
            IFormIconsSource aSource = this._GetSource(sName);
            if (aSource != null)
            {
                aImage = aSource.GetImage(sIcon);
            }

            // Tinting here does not check the source's monochrome flag.
            aImage = Galvira.Mac.Image.TintImage(aImage, aTintColor);
            return aImage;
        }

        public NSImage GetTemplate(string sIcon)
        {
            foreach (IFormIconsSource aSource in m_vList.Values)
            {
                NSImage aIcon = aSource.GetTemplate(sIcon);
                if (aIcon != null)
                {
                    return aIcon;
                }
            }

            return null;
        }

        public NSImage GetTemplate(string sName, string sIcon)
        {
            IFormIconsSource aSource = this._GetSource(sName);
            if (aSource != null)
            {
                return aSource.GetTemplate(sIcon);
            }

            return null;
        }

        public NSImage GetTemplate18px(string sIcon)
        {
            NSImage aIcon = this.GetTemplate(sIcon);
            if (aIcon != null)
            {
                if (aIcon.Size.Width > 18)
                {
                    NSImage aResized = Galvira.Mac.Image.Resize(aIcon, new CGSize(18.0f, 18.0f));
                    // The resized copy gets the original's Template flag so it still renders as a
                    // template image.
                    aResized.Template = aIcon.Template;
                    aIcon = aResized;
                }
            }

            return aIcon;
        }

        private IFormIconsSource _GetSource(string sName)
        {
            // An unknown name returns null rather than throwing.
            if (m_vList.Contains(sName))
            {
                return (IFormIconsSource)m_vList[sName];
            }
        
            return null;
        }

    }
}
