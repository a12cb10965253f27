namespace Xtee.Core.Envelope
{
    /// <summary>
    /// Marks a body that carries no content.
    /// </summary>
    public interface IEmptyBody
    {
    }
}
