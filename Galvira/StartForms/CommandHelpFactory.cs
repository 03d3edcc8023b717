/*
 * Assembles the help menu from the individual help commands. AddHelpCommands checks each command's
 * static IsAvailable, most of them backed by manifest links, and asks ProduceCommand for an
 * instance. ProduceCommand reuses a command already in the owner collection, or creates and
 * registers a new one. Creation goes first to an optional, replaceable ICommandFactory and falls
 * back to the built-in switch in CreateCommand. The strip gets a support group, a divider, a legal
 * group and, on platforms other than Windows, a second divider and the about command.
 */
using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.StartForms
{
    public static class CommandHelpFactory
    {
        /// <summary>
        /// Optional override factory shared by all callers. While it is null, only CreateCommand
        /// produces commands.
        /// </summary>
        private static ICommandFactory g_aCommandFactory = null;


        public static ICommandFactory CommandFactory
        {
            set { g_aCommandFactory = value; }
            get { return g_aCommandFactory; }
        }


        public static void AddHelpCommands(CommandStrip aCommandStrip, CommandCollection vOwnerCollection, IFormHost aFormHost)
        {
            // Local helper that fetches or creates the command and then appends it to the strip.
            // The order of the checks below is therefore the order of the menu.
            void __AddCommand(string sCommandId)
            {
                CommandInfo aCommand = ProduceCommand(vOwnerCollection, aFormHost, sCommandId);
                aCommandStrip.Add(aCommand);
            }

            AppManifest aManifest = App.Singleton.Manifest;

            if (CommandHelpSupport.IsAvailable)
            {
                __AddCommand(CommandHelpSupport.COMMANDID);
            }
            if (CommandHelpFAQ.IsAvailable)
            {
                __AddCommand(CommandHelpFAQ.COMMANDID);
            }
            if (CommandHelpManual.IsAvailable)
            {
                __AddCommand(CommandHelpManual.COMMANDID);
            }
                                
            // Besides a support address in the manifest, the mail command needs a host that can
            // send mail.
            if (CommandHelpSupportMail.IsAvailable && aFormHost is IFormSendMailHost)
            {
                __AddCommand(CommandHelpSupportMail.COMMANDID);
            }

            if (CommandHelpPhone.IsAvailable)
            {
                __AddCommand(CommandHelpPhone.COMMANDID);
            }
            if (CommandHelpTwitter.IsAvailable)
            {
                __AddCommand(CommandHelpTwitter.COMMANDID);
            }
            if (CommandHelpBluesky.IsAvailable)
            {
                __AddCommand(CommandHelpBluesky.COMMANDID);
            }

            // This divider is added unconditionally, even when no command comes before or after
            // it.
            aCommandStrip.AddDivider();

            if (CommandHelpImprint.IsAvailable)
            {
                __AddCommand(CommandHelpImprint.COMMANDID);
            }
            if (CommandHelpEula.IsAvailable)
            {
                __AddCommand(CommandHelpEula.COMMANDID);
            }
            if (CommandHelpPrivacy.IsAvailable)
            {
                __AddCommand(CommandHelpPrivacy.COMMANDID);
            }
            if (CommandHelpAccessibility.IsAvailable)
            {
                __AddCommand(CommandHelpAccessibility.COMMANDID);
            }

            // about command is not added to the help menu on Windows
            if (App.Singleton.Platform != AppPlatform.Windows)
            {
                aCommandStrip.AddDivider();
                __AddCommand(CommandHelpAbout.COMMANDID);
            }
        }


        public static CommandInfo ProduceCommand(CommandCollection vOwnerCollection, IFormHost aFormHost, string sCommandId)
        {
            // The lookup by id comes first so that repeated builds share one instance per
            // collection. For example, building the menu twice leaves a single CommandHelpFAQ in
            // vOwnerCollection.
            CommandInfo aCommand = vOwnerCollection.Get(sCommandId);
            if (aCommand == null)
            {
                // The override factory is tried first. If it is unset or returns null for this id,
                // the built-in switch creates the command.
                aCommand = g_aCommandFactory?.CreateCommand(aFormHost, sCommandId) ?? CreateCommand(aFormHost, sCommandId);
                vOwnerCollection.Add(aCommand);
            }
            return aCommand;
        }


        /// <summary>
        /// Maps a command id to a new instance and returns null for ids it does not list.
        /// CommandHelpLoggingFile can be created here, though AddHelpCommands never requests it.
        /// </summary>
        public static CommandInfo CreateCommand(IFormHost aFormHost, string sCommandId)
        {
            CommandInfo aCommand = null;
            switch (sCommandId)
            {
                case CommandHelpSupport.COMMANDID:
                    aCommand = new CommandHelpSupport(aFormHost);
                    break;
                case CommandHelpFAQ.COMMANDID:
                    aCommand = new CommandHelpFAQ(aFormHost);
                    break;
                case CommandHelpManual.COMMANDID:
                    aCommand = new CommandHelpManual(aFormHost);
                    break;
                case CommandHelpSupportMail.COMMANDID:
                    // Uses 'as', so a host without mail support passes null instead of throwing.
                    aCommand = new CommandHelpSupportMail(aFormHost as IFormSendMailHost);
                    break;
                case CommandHelpPhone.COMMANDID:
                    aCommand = new CommandHelpPhone(aFormHost);
                    break;
                case CommandHelpTwitter.COMMANDID:
                    aCommand = new CommandHelpTwitter(aFormHost);
                    break;
                case CommandHelpBluesky.COMMANDID:
                    aCommand = new CommandHelpBluesky(aFormHost);
                    break;
                case CommandHelpImprint.COMMANDID:
                    aCommand = new CommandHelpImprint(aFormHost);
                    break;
                case CommandHelpEula.COMMANDID:
                    aCommand = new CommandHelpEula(aFormHost);
                    break;
                case CommandHelpPrivacy.COMMANDID:
                    aCommand = new CommandHelpPrivacy(aFormHost);
                    break;
                case CommandHelpAccessibility.COMMANDID:
                    aCommand = new CommandHelpAccessibility(aFormHost);
                    break;
                case CommandHelpAbout.COMMANDID:
                    aCommand = new CommandHelpAbout(aFormHost);
                    break;
                case CommandHelpLoggingFile.COMMANDID:
                    // The same 'as' conversion applies to hosts that can share files.
                    aCommand = new CommandHelpLoggingFile(aFormHost as IFormShareFileHost);
                    break;
            }

            return aCommand;
        }

    }
}
