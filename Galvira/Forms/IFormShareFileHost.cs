namespace Galvira.Forms
{
    /// <summary>
    /// A host that can share files.
    /// </summary>
    public interface IFormShareFileHost
    {
        /// <summary>
        /// Shares the given file.
        /// </summary>
        /// <param name="sFilePath">The path to the file.</param>
        bool ShareFile(string sFilePath);
    }
}
