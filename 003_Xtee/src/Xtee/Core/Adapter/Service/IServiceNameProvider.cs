/*
 * Supplies a service name as a string through one parameterless method.
 */
namespace Xtee.Core.Adapter.Service
{
    public interface IServiceNameProvider
    {
        string GetName();
    }
}
