using System.Diagnostics.CodeAnalysis;

namespace Galvira.Forms
{
	/// <summary>
	/// Command dummy
	/// </summary>
    public sealed class CommandDummy: Command
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sCommandID">Command ID</param>
		/// <param name="aFormHost">Form host</param>
		/// <param name="sText">Text</param>
		public CommandDummy(string sCommandID, IFormHost aFormHost, string sText) : 
			base(sCommandID, aFormHost)
		{
			// The text becomes the name and the command is disabled here. Execute and
			// RefreshEnabledState do nothing, so it stays disabled.
			Name = sText;
			SetEnabled(false);
		}

		/// <summary>
		/// Execute command
		/// </summary>
		/// <param name="aContext"></param>
		public override void Execute(object? aContext)
		{
		}

		/// <summary>
		/// Refresh command's enabled state
		/// </summary>
		/// <param name="aContext"></param>
		public override void RefreshEnabledState(object? aContext)
		{
		}
    }
}
