using System;
using System.IO;

namespace MorphCmd.Common.Services
{
    /// <summary>
    /// morph_cmd.log in the Logs folder, one timestamped line a message.
    /// </summary>
    public static class ApplicationLog
    {
        public static string LogPath => Path.Combine(PathService.LogsFolder, "morph_cmd.log");

        /// <summary>
        /// Ends the program with exit code 500 when the log can't be opened for appending.
        /// </summary>
        public static void EnsureCanWrite()
        {
            try
            {
                using (File.AppendText(LogPath))
                {
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Can't write the log file {LogPath}: {ex.Message}");
                Environment.Exit(500);
            }
        }

        public static void Write(string message)
        {
            File.AppendAllText(LogPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
        }
    }
}
