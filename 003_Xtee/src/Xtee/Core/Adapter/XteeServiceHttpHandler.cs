/*
 * Binds the base handler to an AdapterService and the cached adapter configuration.
 */
using Xtee.Core.Adapter.Service;

namespace Xtee.Core.Adapter
{
    public class XteeServiceHttpHandler : XteeBaseHttpHandler
    {
        public XteeServiceHttpHandler() :
            base(new AdapterService(), Configurator.GetConfig())
        {
        }
    }
}
