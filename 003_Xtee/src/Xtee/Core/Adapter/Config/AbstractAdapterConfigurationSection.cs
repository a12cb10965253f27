/*
 * Holds the adapter's configuration section: message storage settings, the type assemblies whose
 * serializers get registered, and an optional command interceptor built from a type name. Storage
 * values are read through the configuration indexer on each access. After the section is read,
 * PostDeserialize creates the message directory when storing is on. Concrete sections supply the
 * method list for a subsystem through GetMethodList.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using log4net;
using Xtee.Core.Adapter.Service.Config.Validators;
using Xtee.Core.Client;
using Xtee.Core.Config;
using Xtee.Core.Services.Description;
using MethodInfo = System.Reflection.MethodInfo;

namespace Xtee.Core.Adapter.Config
{
    public abstract class AbstractAdapterConfigurationSection : ConfigurationSection, IAdapterConfiguration, IXteeConfiguration
    {
        private static readonly object methodListCompiledLock = new object();
        private static readonly List<Operation> methodList = new List<Operation>();

        #region Implementation of IXteeServiceProvider

        public abstract List<Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType> GetMethodList(string forSubSystem);
        #endregion

        /// <summary>
        /// Seeds storagePath with the absolute base directory. A storagePath attribute read from
        /// the file replaces this seed, so the seed is what remains only when no attribute is
        /// given.
        /// </summary>
        protected AbstractAdapterConfigurationSection()
        {
            this.MessageStore = AppDomain.CurrentDomain.BaseDirectory;
        }

        #region Overrides of AbstractAdapterConfigurationSection

        

        [ConfigurationProperty("xteeTypeAssemblies", IsDefaultCollection = true, IsRequired = false)]
        public virtual XteeTypesAssembliesCollection XteeTypeAssemblies
        {
            get
            {
                return (XteeTypesAssembliesCollection)this["xteeTypeAssemblies"];
            }
        }
        /// <summary>
        /// Built anew on each access from the current property values. A later change to the
        /// section shows in the next Storage, but not in one already handed out.
        /// </summary>
        public Storage Storage
        {
            get
            {
                return new Storage(MessagePathFormat, StoreMessages, MessageStore, TemporaryStorage);
            }
        }

        /// <summary>
        /// The validator runs the format through MessagePathStructure when the value is read, so a
        /// format it cannot turn into a path stops the configuration from loading.
        /// </summary>
        [ConfigurationProperty("message-path-format", IsRequired = false, DefaultValue = "[service]\\[year]\\[month]\\[day]\\[personalcode]\\[year]-[month]-[day]__[timeofday]__[ms]@[client].[type].txt")]
        [ConfigurationValidator(typeof(MessagePathFormatValidator))]
        public string MessagePathFormat
        {
            get
            {
                return (string)this["message-path-format"];
            }
            set { this["message-path-format"] = value; }
        }

        [ConfigurationProperty("temporaryStoragePath", IsRequired = false, DefaultValue = null)]
        public string TemporaryStorage
        {
            get
            {
                return (string)this["temporaryStoragePath"];
            }
            set { this["temporaryStoragePath"] = value; }
        }
        
        [ConfigurationProperty("storagePath", IsRequired = false)]
        public string MessageStore
        {
            // Resolution, traced: an unset value gives the base directory, and a rooted value
            // comes back as written. A relative "msgs" with base directory C:\app\ gives
            // C:\app\msgs. During an HTTP request a relative value is joined to the request's
            // physical application path instead, and if reading the request throws, the
            // base-directory result stands.
            get
            {
                //Default to app (controller) base directory if nothing is specified in configuration
                if (String.IsNullOrEmpty((string)this["storagePath"]))
                    return AppDomain.CurrentDomain.BaseDirectory;

                string appDir = (string)this["storagePath"];

                //If absolute path isn't specified, make it relative to application's base directory.
                if (!Path.IsPathRooted((string)this["storagePath"]))
                    appDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)this["storagePath"]);

                if (IsHttpContextAvailable())
                {
                    //Make relative path to app pool path
                    try
                    {
                        if (!Path.IsPathRooted((string)this["storagePath"]))
                            appDir = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath,
                                                  (string)this["storagePath"]);
                    }
                    catch (Exception)
                    {
                        //ignore
                    }
                }

                return appDir;
            }
            set { this["storagePath"] = value; }
        }

        [ConfigurationProperty("dbConnectionString", IsRequired = false, DefaultValue = "")]
        public virtual string DbConnectionString
        {
            get
            {
                return (string)this["dbConnectionString"];
            }
            set { this["dbConnectionString"] = value; }
        }

        [ConfigurationProperty("storeMessages", IsRequired = false, DefaultValue = false)]
        public virtual bool StoreMessages
        {
            get
            {
                // Read as text, trimmed and compared with "true" in any letter case, so both a
                // boolean stored by the setter and the attribute text work. Any other text counts
                // as false.
                return this["storeMessages"].ToString().ToLower().Trim().Equals("true");
            }
            set { this["storeMessages"] = value; }
        }

        private bool IsHttpContextAvailable()
        {
            return HttpContext.Current != null && HttpContext.Current.Request != null;
        }

        #endregion
        #region Overrides of IMethodListProvider

        public static List<Operation> MethodList
        {
            get
            {
                return methodList;
            }
        }
        #endregion
        #region Implementation of ICommandInterceptorProvider
        /// <summary>
        /// The value goes to Type.GetType, so a type outside this assembly and mscorlib must be
        /// written assembly-qualified.
        /// </summary>
        [ConfigurationProperty("commandInterceptor", IsRequired = false)]
        protected string CommandInterceptorTypeString
        {
            get
            {
                return this["commandInterceptor"] as string;
            }
            set { this["commandInterceptor"] = value; }
        }

        private ICommandInterceptor _commandInterceptor;
        public ICommandInterceptor CommandInterceptor
        {
            get
            {
                // The first successful build is kept and reused. An empty setting yields null
                // every time, which callers test with ?. before Begin and End.
                if (_commandInterceptor != null)
                {
                    return _commandInterceptor;
                }
                if (string.IsNullOrEmpty(CommandInterceptorTypeString))
                {
                    return null;
                }
                // An unresolvable name, or a type that does not implement ICommandInterceptor,
                // throws XteeException. Activator.CreateInstance needs a public parameterless
                // constructor.
                Type t = Type.GetType(CommandInterceptorTypeString);
                if (t == null) throw new XteeException(string.Format("Couldn't load Type from {0}", CommandInterceptorTypeString));
                var instance = Activator.CreateInstance(t);
                var interceptor = instance as ICommandInterceptor;
                if (interceptor == null) throw new XteeException("Provided CommandInterceptor class isn't instance of ICommanderInterceptor");
                return _commandInterceptor = interceptor;
            }
        }
        #endregion

        static Boolean methodListCompiled = false;
        /// <summary>
        /// Runs after the section's values are read, so MessageStore here is the resolved
        /// configured path. The directory is created only when storing is on and the directory is
        /// missing.
        /// </summary>
        protected override void PostDeserialize()
        {
            if (this.StoreMessages && !Directory.Exists(this.MessageStore))
                Directory.CreateDirectory(this.MessageStore);
            base.PostDeserialize();
        }
    }
}
