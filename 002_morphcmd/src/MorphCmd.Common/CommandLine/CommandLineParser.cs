/*
 * Turns a whole command line into run options. It splits the line into words by white space,
 * honouring double quotes. It drops the program word and requires the command "run". Each later
 * word is either a /Name:Value setting or the single project file, in any order. Parse reports
 * every fault as InvalidOptions with a reason instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MorphCmd.Common.RunOptions;

namespace MorphCmd.Common.CommandLine
{
    /// <summary>
    /// Parses "program run [/Name:Value ...] projectFile [/Name:Value ...]".
    /// </summary>
    public class CommandLineParser
    {
        private readonly string _commandLine;

        public CommandLineParser(string commandLine)
        {
            _commandLine = commandLine;
        }

        public CommonRunOptions Parse()
        {
            // The first word is the program itself.
            var words = _SplitWords(_commandLine).Skip(1).ToList();
            if (words.Count == 0)
            {
                return new InvalidOptions("No command given.");
            }
            // The command matches without regard to case, so "RUN" and "Run" both work.
            if (!string.Equals(words[0], "run", StringComparison.OrdinalIgnoreCase))
            {
                return new InvalidOptions($"Unknown command \"{words[0]}\".");
            }
            // Names ignore case, and a later setting with the same name replaces an earlier one.
            var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string projectFile = null;
            foreach (var word in words.Skip(1))
            {
                int colon = word.IndexOf(':');
                // The name ends at the first colon. For example, "/EnginePath:C:\e.exe" gives
                // EnginePath and "C:\e.exe". A word starting with "/" but without a colon is taken
                // as the project file.
                if (word.StartsWith("/") && colon > 0)
                {
                    settings[word.Substring(1, colon - 1)] = word.Substring(colon + 1);
                }
                else if (projectFile != null)
                {
                    return new InvalidOptions($"More than one project file given: \"{projectFile}\" and \"{word}\".");
                }
                else
                {
                    // A relative project path is resolved against the current directory.
                    projectFile = Path.GetFullPath(word);
                }
            }
            return projectFile == null ? new InvalidOptions("No project file given.") : new RunProjectOptions(settings, projectFile);
        }

        /// <summary>
        /// Splits at white space outside double quotes, as Windows does; the quotes are removed.
        /// </summary>
        private static IEnumerable<string> _SplitWords(string commandLine)
        {
            var word = new StringBuilder();
            bool inWord = false, inQuotes = false;
            foreach (char c in commandLine)
            {
                // A quote toggles quoting and starts a word, so an empty pair "" yields an empty
                // word. A backslash has no special meaning.
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (inWord)
                    {
                        yield return word.ToString();
                    }
                    // For example, run "a b" c splits into run, a b and c.
                    word.Clear();
                    inWord = false;
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }
            if (inWord)
            {
                yield return word.ToString();
            }
        }
    }
}
