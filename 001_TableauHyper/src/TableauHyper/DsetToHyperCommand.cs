/*
 * Runs the DSET-to-Hyper conversion. It checks the paths in the options, reads the table metadata
 * and then the DSET file, and hands the first dataset to HyperWriter, passing the same
 * cancellation token to each step.
 */
using TordaNix.Data;
using TordaNix.Drivers;
using System.IO;
using System.Threading;

namespace TableauHyper
{
    public static class DsetToHyperCommand
    {
        public static void Execute(DsetToHyperCommandOptions options, CancellationToken cancellationToken)
        {
            // Every check runs before any reading, so a bad path fails without starting the import
            // or a Hyper process; an existing output file is refused rather than overwritten.
            if (!File.Exists(options.InputFile))
            {
                throw new WrongArgumentsException("Input DSET file not exists");
            }
            if (File.Exists(options.OutputFile))
            {
                throw new WrongArgumentsException("Output Hyper file already exists");
            }
            if (!File.Exists(options.MetadataFile))
            {
                throw new WrongArgumentsException("Metadata file not exists");
            }
            if (options.LogsDir != null && !Directory.Exists(options.LogsDir))
            {
                throw new WrongArgumentsException("Logs directory not exists");
            }
            var metadata = TableMetadata.ReadFromFile(options.MetadataFile, cancellationToken);
            var datasets = _ReadDsetFile(options.InputFile, cancellationToken);
            // Only the first dataset read from the file is converted.
            HyperWriter.WriteToFile(options.OutputFile, datasets[0], metadata, options.LogsDir, cancellationToken);
        }

        /// <summary>
        /// Builds an import request that carries the token, so the import can stop early, and runs
        /// it through the driver from DriverFactory.
        /// </summary>
        private static IDataset[] _ReadDsetFile(string filePath, CancellationToken cancellationToken)
        {
            var importConfig = new ImportConfig(filePath, cancellationToken);
            var importDriver = DriverFactory.GetImportDriver();
            // This call blocks until the import finishes; a failure in the task, a cancellation
            // too, surfaces as its own exception.
            return importDriver.ImportAsync(importConfig).GetAwaiter().GetResult();
        }
    }
}
