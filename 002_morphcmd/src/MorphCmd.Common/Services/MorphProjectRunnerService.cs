using System.Diagnostics;
using System.Threading.Tasks;
using MorphCmd.Common.Configuration;
using MorphCmd.Common.RunOptions;

namespace MorphCmd.Common.Services
{
    public interface IMorphProjectRunnerService
    {
        /// <summary>
        /// Runs the project through the engine and gives the engine's exit code.
        /// </summary>
        Task<int> Run(RunProjectOptions options);
    }

    public class MorphProjectRunnerService : IMorphProjectRunnerService
    {
        private readonly ProgramConfiguration _configuration;

        public MorphProjectRunnerService(ProgramConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<int> Run(RunProjectOptions options)
        {
            ApplicationLog.Write($"Running {options.ProjectFile} with {_configuration.EnginePath}");
            // The engine's output is not redirected, so it goes to this program's console.
            using (var engine = Process.Start(_configuration.EnginePath, new[] { options.ProjectFile }))
            {
                await engine.WaitForExitAsync();
                ApplicationLog.Write($"{options.ProjectFile} ended with exit code {engine.ExitCode}");
                return engine.ExitCode;
            }
        }
    }
}
