/*
 * Loads an adapter configuration section, either from the application's configuration or from a
 * file given by path; a subclass supplies the section name. Loads run one at a time under a shared
 * lock. Every loaded section registers its configured type assemblies with
 * SerializationMetaRegistry before it is returned.
 */
using System.Configuration;
using System.Reflection;
using log4net;

namespace Xtee.Core.Adapter.Config
{
    public abstract class BaseConfigurator
    {
        /// <summary>
        /// Static on the base class, so one lock is shared by every subclass.
        /// </summary>
        private static readonly object syncRoot = new object();
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        protected abstract string GetSectionName();
        
        /// <summary>
        /// Under Mono, once System.Web's configuration is in use outside an ASP.NET host (System.Web.Services
        /// reads it), GetSection looks only there: the application's own file is read then.
        /// </summary>
        protected internal static object GetApplicationSection(string sectionName)
        {
            // Tries the normal lookup first. Only a null result opens the file named by the
            // AppDomain's ConfigurationFile directly.
            return ConfigurationManager.GetSection(sectionName) ?? ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
                ConfigurationUserLevel.None).GetSection(sectionName);
        }

        protected IAdapterConfiguration LoadAdapterConfiguration(string configPath)
        {
            
            lock (syncRoot)
            {
                try
                {
                    object configurationSection;
                    // A null or empty path means the application's own configuration; otherwise
                    // the file at configPath is opened as an exe configuration.
                    if (string.IsNullOrEmpty(configPath))
                    {
                        configurationSection = GetApplicationSection(GetSectionName());
                        if (configurationSection == null)
                            throw new ConfigurationErrorsException("Unable to find configuration section -> " + GetSectionName() + " from  configuration file!");
                    }
                    else
                    {

                        ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                        configMap.ExeConfigFilename = configPath;
                        Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
                        configurationSection = config.GetSection(GetSectionName());
                        if (configurationSection == null)
                            throw new ConfigurationErrorsException("Unable to find configuration section -> " + GetSectionName() + " from  configuration file (" + configPath + ")!");
                    }
                    // A section whose class does not implement IAdapterConfiguration fails this
                    // cast with InvalidCastException, which the catch logs and rethrows.
                    var adapterConfiguration = (IAdapterConfiguration)configurationSection;
                    // The serializers of the configured type assemblies become known to the
                    // serializer (the generated code of the services).
                    if (adapterConfiguration.XteeTypeAssemblies != null)
                        SerializationMetaRegistry.Register(adapterConfiguration.XteeTypeAssemblies.ToStringArray());
                    return adapterConfiguration;
                }
                catch (System.Exception e)
                {
                    Log.Error("Exception occured while loading configuration, check Web.config.", e);
                    // throw; keeps the original stack trace. The caller still sees the failure,
                    // and the log entry is added on top.
                    throw;
                }
            }
        }
    }
}
