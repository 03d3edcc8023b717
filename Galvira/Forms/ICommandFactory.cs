namespace Galvira.Forms
{
    /// <summary>
    /// Creates command infos.
    /// </summary>
    public interface ICommandFactory
    {
        /// <summary>
        /// Create a command info for the given host and command id.
        /// </summary>
        /// <param name="aFormHost">The forms host</param>
        /// <param name="sCommandId">The command id</param>
        /// <returns>The command info.</returns>
        CommandInfo CreateCommand(IFormHost aFormHost, string sCommandId);
    }
}
