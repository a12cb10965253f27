namespace Xtee.Core.Adapter
{
    /// <summary>
    /// Marks a handler that takes the literal-style request.
    /// </summary>
    public interface ILiteralServiceHandler
    {
    }
}
