/*
 * Turns the name/value option dictionary into typed command settings. ResolveCommandOptions picks
 * the options class for a command name, and the constructor checks the two options that every
 * command shares. The static helpers let subclasses read string and path options with required or
 * optional rules. Invalid input always ends in a WrongArgumentsException.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TableauHyper
{
    public abstract class CommandOptionsBase
    {
        public int ParentProcessId { get; private set; }
        public string CancellationEventName { get; private set; }

        /// <summary>
        /// The name is lowercased before matching, so "DsetToHyper" and "DSETTOHYPER" both select
        /// the DSET-to-Hyper options; any other name throws.
        /// </summary>
        public static CommandOptionsBase ResolveCommandOptions(string command, Dictionary<string, string> options, string basePath)
        {
            if (command.ToLower() == "dsettohyper")
            {
                return new DsetToHyperCommandOptions(options, basePath);
            }
            throw new WrongArgumentsException("Command \"" + command + "\" is not supported.");
        }

        /// <summary>
        /// Both options may be left out, but when present they must hold a usable value. Key lookup
        /// follows the dictionary's comparer, so with the parser's case-insensitive dictionary any
        /// casing of the option name matches.
        /// </summary>
        public CommandOptionsBase(Dictionary<string, string> options)
        {
            if (options.ContainsKey("ParentProcessId"))
            {
                // An option given without a value arrives as null; that fails TryParse and lands
                // in the else branch, as does text like "abc".
                if (int.TryParse(options["ParentProcessId"], out int pid))
                {
                    // "0" and negative numbers parse but are rejected here.
                    if (pid < 1)
                    {
                        throw new WrongArgumentsException("/ParentProcessId should be a positive number");
                    }
                    if (pid > int.MaxValue)
                    {
                        throw new WrongArgumentsException("/ParentProcessId value is too big");
                    }
                    this.ParentProcessId = pid;
                }
                else
                {
                    throw new WrongArgumentsException("/ParentProcessId value is not a proper process number: " + options["ParentProcessId"]);
                }
            }
            if (options.ContainsKey("CancellationEventName"))
            {
                if (!String.IsNullOrWhiteSpace(options["CancellationEventName"]))
                {
                    this.CancellationEventName = options["CancellationEventName"];
                }
                else
                {
                    throw new WrongArgumentsException("/CancellationEventName option value is wrong or missing");
                }
            }
        }

        /// <summary>
        /// A missing key and a null or whitespace value are treated alike: an optional option falls
        /// back to defaultValue and a required one throws, with a message saying whether the option
        /// or only its value was missing.
        /// </summary>
        public static string GetStringOption(Dictionary<string, string> options, string optionName, bool isRequired, string defaultValue = null)
        {
            if (!options.ContainsKey(optionName))
            {
                if (!isRequired)
                {
                    return defaultValue;
                }
                throw new WrongArgumentsException("/" + optionName + " option is missing");
            }
            string soption = options[optionName];
            if (String.IsNullOrWhiteSpace(soption))
            {
                if (!isRequired)
                {
                    return defaultValue;
                }
                throw new WrongArgumentsException("/" + optionName + " option value is missing");
            }
            return soption;
        }

        /// <summary>
        /// A relative path is joined to basePath and then normalized, so basePath C:\work with
        /// value ..\in.dset gives C:\in.dset. A non-null default goes through the same resolution,
        /// and a null result is returned unchanged.
        /// </summary>
        public static string GetPathOption(Dictionary<string, string> options, string optionName, string basePath, bool isRequired, string defaultValue = null)
        {
            string option = GetStringOption(options, optionName, isRequired, defaultValue);
            if (option != null)
            {
                if (!Path.IsPathRooted(option))
                {
                    option = Path.Combine(basePath, option);
                }
                option = Path.GetFullPath(option);
            }
            return option;
        }
    }
}
