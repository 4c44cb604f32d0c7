/*
 * Holds the four file paths the DSET-to-Hyper command needs, each made absolute against basePath.
 * The base constructor checks the shared options before any path is read.
 */
using System.Collections.Generic;

namespace TableauHyper
{
    public class DsetToHyperCommandOptions : CommandOptionsBase
    {
        public readonly string InputFile;
        public readonly string OutputFile;
        public readonly string MetadataFile;
        public readonly string LogsDir;

        public DsetToHyperCommandOptions(Dictionary<string, string> options, string basePath) : base(options)
        {
            InputFile = GetPathOption(options, "InputFile", basePath, true);
            OutputFile = GetPathOption(options, "OutputFile", basePath, true);
            MetadataFile = GetPathOption(options, "MetadataFile", basePath, true);
            // LogsDir stays null when it is absent or blank; HyperWriter then uses the assembly's
            // directory.
            LogsDir = GetPathOption(options, "LogsDir", basePath, false);
        }
    }
}
