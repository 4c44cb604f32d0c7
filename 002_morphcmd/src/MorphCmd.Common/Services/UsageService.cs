using System;
using System.Collections.Generic;
using MorphCmd.Common.RunOptions;

namespace MorphCmd.Common.Services
{
    public static class UsageService
    {
        public static void ShowPreamble()
        {
            // These come from the same AssemblyVersionInformation constants the assembly
            // attributes use.
            Console.WriteLine($"morph_cmd {AssemblyVersionInformation.AssemblyVersion}");
            Console.WriteLine(AssemblyVersionInformation.AssemblyCopyright);
        }

        public static void Show(InvalidOptions options)
        {
            Console.WriteLine(options.Reason);
            Console.WriteLine("Usage: morph_cmd run <project file> [/Name:Value ...]");
        }

        public static void ShowConfigurationNotice()
        {
            // This overload is for a settings file that doesn't exist; the one below lists the
            // faults of one that does.
            Console.WriteLine($"The settings file is missing. Create {PathService.ConfigPath} with the line:");
            Console.WriteLine("EnginePath=<path to the TordaNix engine>");
        }

        public static void ShowConfigurationNotice(IEnumerable<string> errors)
        {
            foreach (var error in errors)
            {
                Console.WriteLine(error);
            }
            Console.WriteLine($"Settings file: {PathService.ConfigPath}");
        }
    }
}
