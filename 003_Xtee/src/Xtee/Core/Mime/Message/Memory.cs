namespace Xtee.Core.Mime.Message
{
    /// <summary>
    /// A size in bytes.
    /// </summary>
    public struct Memory
    {
        public Memory(long bytes)
        {
            Bytes = bytes;
        }

        public long Bytes { get; }
    }
}
