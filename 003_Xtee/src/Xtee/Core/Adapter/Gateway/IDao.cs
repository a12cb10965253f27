/*
 * Persistence contract: Initialize takes a connection string, and Save stores a ProcessInfo.
 */
namespace Xtee.Core.Adapter.Gateway
{
    public interface IDao
    {
        void Save(ProcessInfo processInfo);
        void Initialize(string connectionString);
    }
}
