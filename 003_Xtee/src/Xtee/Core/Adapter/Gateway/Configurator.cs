/*
 * Loads the configuration section named gateway.configuration. GetConfig keeps the first loaded
 * result in a static field, so every later caller shares that one object. Each call to
 * LoadConfiguration reads the section anew.
 */
using Xtee.Core.Adapter.Config;
using System.Configuration;
using Xtee.Core.Adapter.Gateway.Config;

namespace Xtee.Core.Adapter.Gateway
{
    public class Configurator : BaseConfigurator
    {
        protected override string GetSectionName() { return "gateway.configuration"; }

        public static IGatewayConfiguration LoadConfiguration()
        {
            // Passes a null path to the base loader.
            return LoadConfiguration(null);
        }

        public static IGatewayConfiguration LoadConfiguration(string path)
        {
            return (IGatewayConfiguration)new Configurator().LoadAdapterConfiguration(path);
        }

        private static IGatewayConfiguration configuration = null;

        public static IGatewayConfiguration GetConfig()
        {
            if (configuration != null) return configuration;

            return (configuration = LoadConfiguration());
        }

        /// <summary>
        /// Only tests whether the application configuration contains the section. It does not go
        /// through the loader used by LoadConfiguration.
        /// </summary>
        public static bool ConfigExists
        {
            get
            {
                return ConfigurationManager.GetSection("gateway.configuration") != null;
            }
        }
    };
}
