using System.Diagnostics.CodeAnalysis;

namespace Galvira.Forms
{
    /// <summary>
    /// Main command class
    /// </summary>
    public abstract class CommandMain : Command
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sCommandID">Command ID</param>
        /// <param name="aOwnerFormHost">Owner form host</param>
        protected CommandMain(string sCommandID, IFormHost aOwnerFormHost) : 
            base(sCommandID, aOwnerFormHost, CommandType.Command)
        {
        }

        /// <summary>
        /// Execute command
        /// </summary>
        /// <param name="aContext"></param>
        public sealed override void Execute(object aContext)
        {
            // The context is dropped. Subclasses implement the parameterless Execute.
            // RefreshEnabledState is sealed and empty, so only a subclass calling SetEnabled
            // changes the enabled state.
            Execute();
        }

        /// <summary>
        /// Execute command
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Refresh command's enabled state
        /// </summary>
        /// <param name="aContext"></param>
        public sealed override void RefreshEnabledState(object aContext)
        {
        }
    }
}
