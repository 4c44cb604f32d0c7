using System.Threading;

namespace TordaNix.Drivers
{
    /// <summary>
    /// Parameters for <see cref="IImportDriver"/>
    /// </summary>
    public class ImportConfig
    {
        /// <summary>
        /// The path to *.dset file to import from
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Token to cancel long operations if needed
        /// </summary>
        public CancellationToken Token { get; }

        /// <summary>
        /// Ctor. Needs a source file path and token to cancel long operations if needed
        /// </summary>
        /// <param name="fileName">DSET file to import from</param>
        /// <param name="token">Cancellation token</param>
        public ImportConfig(string fileName, CancellationToken token)
        {
            // The token is handed to the import driver through this config. The single-argument
            // constructor passes CancellationToken.None, so an import built that way cannot be
            // cancelled.
            FileName = fileName;
            Token = token;
        }

        /// <summary>
        /// Ctor. Needs a source file path
        /// </summary>
        /// <param name="fileName">DSET file to import from</param>
        public ImportConfig(string fileName) : this(fileName, CancellationToken.None)
        {
        }
    }
}
