namespace Xtee.Core.Envelope
{
    /// <summary>
    /// Base interface for all http://x-tee.riik.ee/xsd/xtee.xsd structures headers
    /// </summary>
    public interface IHeader
    {
        /// <summary>
        /// path to producer in database
        /// </summary>
        string Service { get; }
        
        /// <summary>
        /// Id of consumer
        /// </summary>
        string UserId { get; }
        
        /// <summary>
        /// Unique identificator of request
        /// </summary>
        string Id { get; }
    }
}
