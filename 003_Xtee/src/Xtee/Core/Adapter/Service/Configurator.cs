/*
 * Reads the adapter.configuration section for the service adapter. LoadConfiguration reads it anew
 * on every call, while GetConfig reads it once and keeps the result.
 */
using System.Configuration;
using Xtee.Core.Adapter.Config;
using Xtee.Core.Adapter.Service.Config;

namespace Xtee.Core.Adapter.Service
{
    public class Configurator : BaseConfigurator
    {
        protected override string GetSectionName()
        {
            return "adapter.configuration";
        }

        private static IAdapterServiceConfiguration configuration;

        public static IAdapterServiceConfiguration LoadConfiguration()
        {
            return LoadConfiguration(null);
        }

        public static IAdapterServiceConfiguration LoadConfiguration(string path)
        {
            return (IAdapterServiceConfiguration)new Configurator().LoadAdapterConfiguration(path);
        }

        /// <summary>
        /// The first call loads from the application's configuration and stores the result. Later
        /// calls return that same object, and LoadConfiguration does not refresh it.
        /// </summary>
        public static IAdapterServiceConfiguration GetConfig()
        {
            if(configuration != null)
                return configuration;

            configuration = LoadConfiguration();
            return configuration;
        }

        /// <summary>
        /// Looks only in the application's configuration, never in a file given by path.
        /// </summary>
        public static bool ConfigExists
        {
            get { return GetApplicationSection("adapter.configuration") != null; }
        }
    }
}
