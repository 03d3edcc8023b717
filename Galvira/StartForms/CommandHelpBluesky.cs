/*
 * Launches the Bluesky web page named in the app manifest through the app singleton, and offers a
 * static check for whether that link exists.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.StartForms
{
   class CommandHelpBluesky : CommandMain
   {
      public const string COMMANDID = "CommandHelpBluesky";

      public CommandHelpBluesky(IFormHost aFormHost) : base(COMMANDID, aFormHost)
      {
         IconName = "HelpBluesky";
         Name = Txt.Get("CommandHelpBluesky_Caption");
      }

      public override void Execute()
      {
         App.Singleton.LaunchWebPage(App.Singleton.Manifest.AppBlueskyLink);
      }

      /// <summary>
      /// When the manifest link is null or empty, this returns false and Execute would have no page
      /// to open.
      /// </summary>
      public static bool IsAvailable
      {
         get { return !String.IsNullOrEmpty(App.Singleton.Manifest.AppBlueskyLink); }
      }
   }
}
