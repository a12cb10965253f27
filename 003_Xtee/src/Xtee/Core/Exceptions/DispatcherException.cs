/*
 * An internal class that holds only a parameterless constructor.
 */
using log4net;
using Xtee.Core.Client;

namespace Xtee.Core.Exceptions
{
    class DispatcherException
    {
        public DispatcherException()
        {
        }
    }
}
