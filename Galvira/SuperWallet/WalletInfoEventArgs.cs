/*
 * Event data carrying one WalletInfo, fixed at construction and exposed read-only.
 */
using System;

using Galvira.Swat;

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{

    internal class WalletInfoEventArgs : EventArgs
    {
        private WalletInfo m_aWalletInfo;

        internal WalletInfoEventArgs(WalletInfo aWalletInfo)
        {
            m_aWalletInfo = aWalletInfo;
        }

        internal WalletInfo WalletInfo { get { return m_aWalletInfo; } }
    }
	/// @}
}
