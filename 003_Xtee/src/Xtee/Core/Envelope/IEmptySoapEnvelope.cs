namespace Xtee.Core.Envelope
{
    /// <summary>
    /// An envelope read only for its header and the name of its operation.
    /// </summary>
    public interface IEmptySoapEnvelope : ISoapEnvelope
    {
    }
}
