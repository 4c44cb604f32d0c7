/*
 * Splits command-line arguments into a command name and a case-insensitive dictionary of options,
 * each written as /Name followed by an optional value.
 */
using System;
using System.Collections.Generic;

namespace TableauHyper
{
    public class ParametersParser
    {
        /// <summary>
        /// For example, DsetToHyper /InputFile a.dset /Flag /LogsDir logs gives the command
        /// DsetToHyper with InputFile=a.dset, Flag=null and LogsDir=logs.
        /// </summary>
        public static (string, Dictionary<string, string>) Parse(string[] args)
        {
            string getOptionName(int argIdx)
            {
                if (argIdx >= args.Length)
                {
                    return null;
                }
                if (args[argIdx].StartsWith("/"))
                {
                    return args[argIdx].Substring(1);
                }
                // A bare value where a name is expected, such as a second value after an option,
                // is rejected.
                throw new WrongArgumentsException("Unexpected argument found: " + args[argIdx] + ". Option names should be prepended with a slash.");
            }
            string getOptionValue(int argIdx)
            {
                if (argIdx >= args.Length)
                {
                    return null;
                }
                // An argument starting with a slash is the next option's name, so the current
                // option gets a null value.
                return args[argIdx].StartsWith("/") ? null : args[argIdx];
            }

            if (args.Length == 0)
            {
                throw new WrongArgumentsException("Command name wasn't provided");
            }
            string command = args[0];

            // Keys ignore case, so /InputFile and /inputfile count as the same option and raise
            // the duplicate error.
            var options = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            int argIdx = 1;
            while (argIdx < args.Length)
            {
                string name = getOptionName(argIdx);
                if (name == null)
                {
                    break;
                }
                argIdx++;
                string value = getOptionValue(argIdx);
                if (value != null)
                {
                    argIdx++;
                }
                if (options.ContainsKey(name))
                {
                    throw new WrongArgumentsException("Duplicating option " + name);
                }
                options[name] = value;
            }
            return (command, options);
        }
    }
}
