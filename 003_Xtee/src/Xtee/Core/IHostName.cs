namespace Xtee.Core
{
    /// <summary>
    /// Gives the name of the host this code runs on.
    /// </summary>
    public interface IHostName
    {
        string Resolve();
    }
}
