using System.Collections.Generic;
using System.IO;

namespace MorphCmd.Common.Configuration
{
    public interface IConfigurationValidator
    {
        /// <summary>
        /// Gives one message for each fault of the configuration, none when it can be used.
        /// </summary>
        IEnumerable<string> CollectValidationErrors(ProgramConfiguration configuration);
    }

    public class ConfigurationValidator : IConfigurationValidator
    {
        public IEnumerable<string> CollectValidationErrors(ProgramConfiguration configuration)
        {
            if (string.IsNullOrWhiteSpace(configuration.EnginePath))
            {
                yield return "EnginePath is not set.";
            }
            else if (!File.Exists(configuration.EnginePath))
            {
                yield return $"EnginePath names no file: {configuration.EnginePath}";
            }
        }
    }
}
