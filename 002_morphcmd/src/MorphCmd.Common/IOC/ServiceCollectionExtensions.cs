using Microsoft.Extensions.DependencyInjection;
using MorphCmd.Common.Configuration;
using MorphCmd.Common.Services;

namespace MorphCmd.Common.IOC
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the services of a run; the caller adds the ProgramConfiguration they use.
        /// </summary>
        public static IServiceCollection AddMorphCmdServices(this IServiceCollection services)
        {
            return services
                .AddSingleton<IConfigurationValidator, ConfigurationValidator>()
                .AddSingleton<IMorphProjectRunnerService, MorphProjectRunnerService>();
        }
    }
}
