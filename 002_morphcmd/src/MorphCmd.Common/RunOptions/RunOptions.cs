using System.Collections.Generic;

namespace MorphCmd.Common.RunOptions
{
    /// <summary>
    /// The parsed command line: the /Name:Value settings it holds.
    /// </summary>
    public class CommonRunOptions
    {
        public CommonRunOptions(IReadOnlyDictionary<string, string> settings)
        {
            Settings = settings;
        }

        public IReadOnlyDictionary<string, string> Settings { get; }
    }

    /// <summary>
    /// A command line that asks to run a project file.
    /// </summary>
    public class RunProjectOptions : CommonRunOptions
    {
        public RunProjectOptions(IReadOnlyDictionary<string, string> settings, string projectFile) : base(settings)
        {
            ProjectFile = projectFile;
        }

        /// <summary>
        /// The full path of the project file.
        /// </summary>
        public string ProjectFile { get; }
    }

    /// <summary>
    /// A command line that can't be run, and why.
    /// </summary>
    public class InvalidOptions : CommonRunOptions
    {
        public InvalidOptions(string reason) : base(new Dictionary<string, string>())
        {
            Reason = reason;
        }

        public string Reason { get; }
    }
}
