/*
 * Entry point of the command-line tool. It shows a preamble, runs the folder and log setup calls,
 * parses the raw command line, and exits with 400 if the options are invalid. It then builds a
 * configuration from the config file and the command-line options, builds a dependency-injection
 * container around it, and validates it before resolving and awaiting the runner service. Failures
 * become exit codes: 400 for bad options, 501 for a missing or invalid configuration, and 500 for
 * any exception.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using MorphCmd.Common.CommandLine;
using MorphCmd.Common.Configuration;
using MorphCmd.Common.RunOptions;
using MorphCmd.Common.Services;

namespace morph_cmd
{
    class Program
    {
        public static async Task<int> Main(string[] args)
        {
            UsageService.ShowPreamble();

            PathService.EnsureFoldersCreated();

            ApplicationLog.EnsureCanWrite();

            // Parses Environment.CommandLine, the whole raw command-line string, rather than the
            // args array.
            var commandlineParser = new CommandLineParser(Environment.CommandLine);

            var parsedOptions = commandlineParser.Parse();

            // Environment.Exit does not return, so code after this block only ever sees parse
            // results that are not InvalidOptions.
            if (parsedOptions is InvalidOptions invalidOptions)
            {
                UsageService.Show(invalidOptions);
                Environment.Exit(400);
            }

            try
            {
                var configuration = BuildConfiguration(parsedOptions);

                return await Run(parsedOptions, configuration);
            }
            catch (Exception ex)
            {
                // Any exception from building the configuration or running is printed by its
                // message only and ends the process with 500; the return after Exit only satisfies
                // the compiler's return-path check.
                Console.WriteLine(ex.Message);
                Environment.Exit(500);
                return 500;
            }
        }
        
        private static async Task<int> Run(CommonRunOptions options, ProgramConfiguration configuration)
        {
            // Services resolved from this provider receive the same configuration instance, which
            // is registered as a singleton.
            var serviceProvider = new ServiceCollectionBuilder(configuration).BuildServices();
            
            var validator = serviceProvider.GetRequiredService<IConfigurationValidator>();
            
            if (!ValidateConfiguration(validator, configuration))
            {
                // 501 is returned here rather than exited, so Main passes it out as the process
                // exit code.
                return 501;
            }
            
            // Only RunProjectOptions has a runner; any other options type throws, and Main's catch
            // turns that into exit code 500.
            return options switch
            {
                RunProjectOptions runOptions => await serviceProvider.GetRequiredService<IMorphProjectRunnerService>().Run(runOptions),
                _ => throw new ArgumentOutOfRangeException(nameof(options))
            };
        }

        private static bool ValidateConfiguration(IConfigurationValidator validator,
            ProgramConfiguration configuration)
        {
            // ToArray runs the validator once, so Any and the notice both see the same set of
            // errors.
            var errors = validator.CollectValidationErrors(configuration).ToArray();

            if (!errors.Any())
                return true;
            
            UsageService.ShowConfigurationNotice(errors);
            return false;
        }
        
        private static ProgramConfiguration BuildConfiguration(CommonRunOptions runOptions)
        {
            ProgramConfiguration configuration = null;

            try
            {
                PathService.EnsureFoldersCreated();

                // A missing config file shows a notice and exits with 501 before any configuration
                // object is built.
                if (!System.IO.File.Exists(PathService.ConfigPath))
                {
                    UsageService.ShowConfigurationNotice();
                    Environment.Exit(501);
                }

                // File settings are added first and command-line options second, on a new
                // configuration.
                configuration
                    = new ProgramConfiguration()
                        .AddFromFileIfExists(PathService.ConfigPath)
                        .AddFromCommandLine(runOptions);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Environment.Exit(500);
            }

            // Every exception path exits the process, so the initial null is not returned in
            // practice.
            return configuration;
        }
    }
}
