/*
 * Translates a CommandShortcutKey into the two parts an AppKit menu item needs: the key-equivalent
 * string from GetKeyCode and the modifier mask from GetOptionCode. Callers use both together,
 * because Shift is carried by the letter's case rather than by the mask.
 */
using System;
using AppKit;
using Foundation;

using Galvira.Mac;

namespace Galvira.Forms
{
    public static class CommandShortcutKeyExt
    {
        // -------- Menu key equivalent
        // https://developer.apple.com/documentation/appkit/nsmenuitem/1514842-keyequivalent
        // https://developer.apple.com/documentation/appkit/nsmenuitem/1514850-keyequivalentmodifiermask

        public static string GetKeyCode(this CommandShortcutKey nShortCutKeys)
        {
            // None, F2 and Delete yield no key-equivalent string, and only exact matches reach
            // these checks.
            if (nShortCutKeys == CommandShortcutKey.None)
            {
                return null;
            }

            if(nShortCutKeys == CommandShortcutKey.F2)
            {
                return null;
            }

            if(nShortCutKeys == CommandShortcutKey.Delete)
            {
                return null;
            }

            if(nShortCutKeys == CommandShortcutKey.OemComma)
            {
                return ",";
            }

            // A letter is recognised when the masked key value lies between the character codes of
            // 'A' and 'Z'. Its enum member name is returned lowercase, or uppercase when Shift is
            // set, and any other key gives null.
            bool fShift = (nShortCutKeys & CommandShortcutKey.Shift) != 0;
            CommandShortcutKey nKey = nShortCutKeys & CommandShortcutKey.KeyCode;
            if (nKey != CommandShortcutKey.None && (int)nKey >= (int)'A' && (int)nKey <= (int)'Z')
            {
                if (!fShift)
                {
                    return nKey.ToString().ToLower();
                }

                return nKey.ToString().ToUpper();
            }

            return null;            
        }


        public static NSEventModifierMask GetOptionCode(this CommandShortcutKey nShortCutKeys)
        {
            // Command is always in the mask. Alt is checked only after the early returns, so it is
            // ignored for None, F2 and Delete, and Shift is never added here.
            NSEventModifierMask aMask = NSEventModifierMask.CommandKeyMask;
           
            if (nShortCutKeys == CommandShortcutKey.None)
            {
                return aMask;
            }

            if(nShortCutKeys == CommandShortcutKey.F2)
            {
                return aMask;
            }

            if(nShortCutKeys == CommandShortcutKey.Delete)
            {
                return aMask;
            }

            if((nShortCutKeys & CommandShortcutKey.Alt) != 0)
            {
                aMask |= NSEventModifierMask.AlternateKeyMask;
            }

            return aMask;
        }
    }
}
