/*
 * Builds the dependency-injection container by registering the morph command services first and
 * then the given configuration as a singleton instance. Everything resolved from the returned
 * provider shares that one configuration object.
 */
using Microsoft.Extensions.DependencyInjection;
using MorphCmd.Common.Configuration;
using MorphCmd.Common.IOC;

namespace morph_cmd
{
    public class ServiceCollectionBuilder
    {
        private readonly ProgramConfiguration _configuration;

        public ServiceCollectionBuilder(ProgramConfiguration configuration)
        {
            _configuration = configuration;
        }

        public ServiceProvider BuildServices()
        {
            var serviceCollection = new ServiceCollection();

            serviceCollection.AddMorphCmdServices();

            serviceCollection.AddSingleton(_configuration);
            
            return serviceCollection.BuildServiceProvider();
        }
    }
}
