/*
 * Central list of icon names used by the start forms, together with constants describing the image
 * file: StartFormImages.bin, monochrome, with 24 by 24 icons. Commands and panels assign these
 * names to IconName. GetCloudIconName maps a wallet's cloud sync state to one of the cloud icons.
 */
using Galvira.Swat;

namespace Galvira.StartForms
{
    public static class StartFormImages
    {
        public const string FILENAME = "StartFormImages.bin";

        public const bool MONOCHROME = true;
        public const int ICONWIDTH = 24;
        public const int ICONHEIGHT = 24;


        /// <summary>
        /// Cloud icons. GetCloudIconName returns every one of them except CLOUDMENU.
        /// </summary>
        public const string CLOUDADD = "CloudAdd";
        public const string CLOUDMENU = "CloudMenu";
        public const string CLOUDOK = "CloudOK";
        public const string CLOUDPULL = "CloudPull";
        public const string CLOUDPUSH = "CloudPush";
        public const string CLOUDUNKNOWN = "CloudUnknown";

        /// <summary>
        /// Help icons, from which the help commands pick their IconName.
        /// </summary>
        public const string HELPACCESSIBILITY = "HelpAccessibility";
        public const string HELPBLUESKY = "HelpBluesky";
        public const string HELPDEBUG = "HelpDebug";
        public const string HELPEMAIL = "HelpEmail";
        public const string HELPHELP = "HelpHelp";
        public const string HELPHOTLINE = "HelpHotline";
        public const string HELPIMPRINT = "HelpImprint";
        public const string HELPLEGAL = "HelpLegal";
        public const string HELPMANUAL = "HelpManual";
        public const string HELPPRIVACY = "HelpPrivacy";
        public const string HELPTWITTER = "HelpTwitter";
        public const string HELPYOUTUBE = "HelpYouTube";

        public const string PREFSBACKUP = "PrefsBackup";
        public const string PREFSFOLDER = "PrefsFolder";
        public const string PREFSLANGUAGE = "PrefsLanguage";
        public const string PREFSPROXY = "PrefsProxy";
        public const string PREFSSECURITY = "PrefsSecurity";
        public const string PREFSTHEME = "PrefsTheme";

        public const string TOOLSETTINGS = "ToolSettings";
        public const string TOOLSHOP = "ToolShop";
        public const string TOOLUPDATE = "ToolUpdate";


        /// <summary>
        /// Maps sync states onto four icons: pulled and updated share the pull icon, and
        /// cloud-newer and local-newer share the unknown icon. Any state not listed returns null,
        /// so callers must allow for having no icon.
        /// </summary>
        public static string GetCloudIconName(WalletSyncState nSyncState)
        {
            string sIconName = null;
            switch (nSyncState)
            {
                case WalletSyncState.AddedToCloud:
                    sIconName = CLOUDADD;
                    break;
                case WalletSyncState.SyncedWithCloud:
                    sIconName = CLOUDOK;
                    break;
                case WalletSyncState.PushedToCloud:
                    sIconName = CLOUDPUSH;
                    break;
                case WalletSyncState.PulledFromCloud:
                case WalletSyncState.UpdatedFromCloud:
                    sIconName = CLOUDPULL;
                    break;
                case WalletSyncState.CloudNewer:
                case WalletSyncState.LocalNewer:
                    sIconName = CLOUDUNKNOWN;
                    break;
            }

            return sIconName;
        }
    }
}
