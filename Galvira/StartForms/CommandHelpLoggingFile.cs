using System.IO;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    /// <summary>Command to open the logging file</summary>
    internal class CommandHelpLoggingFile : Command
    {
        public const string COMMANDID = "CommandHelpLoggingFile";


        /// <summary>Constructor</summary>
        /// <param name="aShareFileHost">Form host that can share files</param>
        public CommandHelpLoggingFile(IFormShareFileHost aShareFileHost) : base(COMMANDID, aShareFileHost as IFormHost)
        {
            this.IconName = "HelpDebug";
            this.Name = Txt.Get("CommandHelpLoggingFile_Name");
        }


        /// <summary>Propagate this command's enabled state from the data's state</summary>
        /// <param name="aContext"></param>
        public override void RefreshEnabledState(object aContext)
        {
            string sLoggingFile = App.Singleton.Logging.FileName;

            // Enable if logging file exists
            bool fEnable = !string.IsNullOrEmpty(sLoggingFile) && File.Exists(sLoggingFile);

            // Refreshed on demand, so the state can lag behind the file being created or deleted.
            this.SetEnabled(fEnable);
        }


        /// <summary>Execute the command</summary>
        /// <param name="aContext">Data object</param>
        public override void Execute(object aContext)
        {
            // The owner host must implement IFormShareFileHost (see IsAvailable), or this cast
            // throws.
            IFormShareFileHost aShareFileHost = (IFormShareFileHost)this.OwnerFormHost;
            string sLoggingFile = App.Singleton.Logging.FileName;

            // The file is checked again here because it may have gone since the enabled state was
            // last refreshed.
            if (!string.IsNullOrEmpty(sLoggingFile) && File.Exists(sLoggingFile))
            {
                // Open the share file dialog and show a message if sharing failed
                if (!aShareFileHost.ShareFile(sLoggingFile))
                {
                    // The owner host must also implement IFormMessageBox for either message below.
                    string sError = Txt.Get("CommandHelpLoggingFile_FailedToOpen");

                    ((IFormMessageBox)this.OwnerFormHost).ShowInfo(App.Singleton.Manifest.AppFullName, sError, null);
                }
            }
            else
            {
                // Reached when logging has no file name or the named file does not exist.
                string sError = Txt.Get("CommandHelpLoggingFile_NoLoggingFile");

                ((IFormMessageBox)this.OwnerFormHost).ShowInfo(App.Singleton.Manifest.AppFullName, sError, null);
            }
        } // Execute()


        /// <summary>Check if the command is available</summary>
        /// <param name="aHost">Form host to check</param>
        public static bool IsAvailable(IFormHost aHost)
        {
            // Check type
            return (aHost is IFormShareFileHost);

        } // IsAvailable()

    }
}
