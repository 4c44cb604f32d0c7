/*
 * Starts an assembly from the test output folder with the dotnet host, passes each argument and
 * any added environment variables, and gives back the exit code together with the captured console
 * text: standard output first, then standard error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Starts a program built beside the tests through the dotnet host, as a user would.
    /// </summary>
    internal static class ProgramRunner
    {
        public static (int ExitCode, string Output) Run(string assembly, string[] args, IDictionary<string, string> environment = null)
        {
            var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            // ArgumentList quotes each entry on its own, so arguments with spaces reach the
            // program whole.
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, assembly));
            foreach (var arg in args)
            {
                startInfo.ArgumentList.Add(arg);
            }
            // A null environment adds nothing, and the child keeps the inherited variables.
            foreach (var variable in environment ?? new Dictionary<string, string>())
            {
                startInfo.Environment[variable.Key] = variable.Value;
            }
            using (var process = Process.Start(startInfo))
            {
                // Standard error is read in the background while standard output is read to its
                // end, so neither pipe can fill and stall the child.
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }
}
