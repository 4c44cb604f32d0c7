using System;
using System.IO;

namespace MorphCmd.Common.Services
{
    /// <summary>
    /// The program's folder, TordaNix/morph_cmd under the user's application-data folder, with
    /// its settings file and Logs folder.
    /// </summary>
    public static class PathService
    {
        public static string ProgramFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TordaNix", "morph_cmd");

        public static string LogsFolder => Path.Combine(ProgramFolder, "Logs");

        public static string ConfigPath => Path.Combine(ProgramFolder, "settings.ini");

        /// <summary>
        /// Creates the program's folder and the Logs folder in it.
        /// </summary>
        public static void EnsureFoldersCreated()
        {
            Directory.CreateDirectory(LogsFolder);
        }
    }
}
