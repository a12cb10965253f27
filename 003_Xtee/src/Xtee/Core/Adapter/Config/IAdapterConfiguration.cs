using System.Collections.Generic;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core.Client;
using Xtee.Core.Config;

namespace Xtee.Core.Adapter.Config
{
    /// <summary>
    /// Adds adapter settings to the shared X-tee configuration. Only the connection string can be
    /// set through this contract; the type assemblies and command interceptor are read-only.
    /// </summary>
    public interface IAdapterConfiguration : IXteeConfiguration
    {

        /// <summary>
        /// Provides a reference to database connection string
        /// </summary>
        string DbConnectionString { get; set; }

        /// <summary>
        /// Provides the defined conversion assemblies
        /// </summary>
        XteeTypesAssembliesCollection XteeTypeAssemblies { get; }

        /// <summary>
        /// Gets a method list for the given subsystem
        /// </summary>
        List<XRoadServiceIdentifierType> GetMethodList(string forSubSystem);

        /// <summary>
        /// Provides the method interceptor.
        /// </summary>
        ICommandInterceptor CommandInterceptor { get ; }


    }
}
