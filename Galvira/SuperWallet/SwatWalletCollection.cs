/*
 * Holds the wallets shown by a table view, without duplicates, and sorts them by
 * WalletInfo.CompareTo after every insertion.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using AppKit;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;

using Galvira.SubFileSystem;

/// \namespace SuperWallet
/// Contains controllers, etc. for SuperWallet Cocoa UI

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{

    public sealed class SwatWalletCollection
    {
        private List<WalletInfo> m_vWalletInfo = new List<WalletInfo>();

        internal SwatWalletCollection() { }

        /// <summary>
        /// Builds a new array on each call, so changing the array does not affect the collection.
        /// </summary>
        internal WalletInfo[] Wallets { get { return m_vWalletInfo.ToArray(); } }

        internal int IndexOf(WalletInfo aWallet)
        {
            return m_vWalletInfo.IndexOf(aWallet);
        }

        /// <summary>
        /// Returned as nint, the integer type AppKit table row counts use.
        /// </summary>
        public nint GetRowCount()
        {
            return m_vWalletInfo.Count;
        }

        internal bool Contains(WalletInfo aInfo)
        {
            return m_vWalletInfo.Contains(aInfo);
        }

        internal void Remove(WalletInfo aInfo)
        {
            if (m_vWalletInfo.Contains(aInfo))
            {
                m_vWalletInfo.Remove(aInfo);
            }
        }

        internal void Add(WalletInfo aInfo)
        {
            // A wallet already present, by Equals through Contains, is ignored; a real insertion
            // re-sorts, while Remove relies on the list already being sorted.
            if (m_vWalletInfo.Contains(aInfo) == false)
            {
                m_vWalletInfo.Add(aInfo);
                Sort();
            }
        }

        internal void Sort()
        {
            m_vWalletInfo.Sort(delegate(WalletInfo x, WalletInfo y) { return x.CompareTo(y); });
        }
    }
}
