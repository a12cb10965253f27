/*
 * Gives access to the Storage object held by a configuration.
 */
namespace Xtee.Core
{
    public interface IXteeConfiguration
    {
        Storage Storage { get; }
    }
}
