using System;
using System.Collections.Generic;
using System.IO;
using MorphCmd.Common.RunOptions;

namespace MorphCmd.Common.Configuration
{
    /// <summary>
    /// Settings by name, names ignoring case; a setting added later replaces an earlier one.
    /// </summary>
    public class ProgramConfiguration
    {
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The TordaNix engine that runs the projects.
        /// </summary>
        public string EnginePath => _settings.TryGetValue(nameof(EnginePath), out var value) ? value : null;

        /// <summary>
        /// Reads Name=Value lines, skipping blank ones, when the file exists.
        /// </summary>
        public ProgramConfiguration AddFromFileIfExists(string path)
        {
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }
                    int equals = line.IndexOf('=');
                    if (equals < 0)
                    {
                        throw new FormatException($"The line \"{line}\" of {path} is not Name=Value.");
                    }
                    _settings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            return this;
        }

        public ProgramConfiguration AddFromCommandLine(CommonRunOptions options)
        {
            foreach (var setting in options.Settings)
            {
                _settings[setting.Key] = setting.Value;
            }
            return this;
        }
    }
}
