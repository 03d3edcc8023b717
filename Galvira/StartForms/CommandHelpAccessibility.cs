using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    /// <summary>Command to open accessibility information</summary>
    internal class CommandHelpAccessibility : CommandMain
    {
        public const string COMMANDID = "CommandHelpAccessibility";


        /// <summary>Constructor</summary>
        /// <param name="aFormHost">Form host</param>
        public CommandHelpAccessibility(IFormHost aFormHost) : base(COMMANDID, aFormHost)
        {
            this.IconName = "HelpAccessibility";
            this.Name = Txt.Get("CommandHelpAccessibility_Name");
        }
        
        
        /// <summary>Execute command</summary>
        public override void Execute()
        {
            // Launch the accessibilitiy web page
            App.Singleton.LaunchWebPage(_GetLink());
        }

        /// <summary>Check if this command is available</summary>
        public static bool IsAvailable
        {
            // Available only when the manifest has a non-null, non-empty accessibility link;
            // callers should check this before offering the command.
            get { return !string.IsNullOrEmpty(_GetLink()); }
        }

        /// <summary>Get the accessibilitiy link</summary>
        private static string _GetLink()
        {
            // The manifest is read on each call, so the availability check and the launched page
            // use the same current value.
            return App.Singleton.Manifest.AppAccessibilityLink;
        }
    }
}
