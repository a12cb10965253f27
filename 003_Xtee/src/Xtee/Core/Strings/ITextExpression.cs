namespace Xtee.Core.Strings
{
    /// <summary>
    /// Expression containing string representation
    /// </summary>
    public interface ITextExpression
    {
        /// <summary>
        /// Evaluates object and returns the string representation
        /// </summary>
        /// <param name="o">Object to be evaluated</param>
        /// <returns>String representation</returns>
        string Eval(object o);
    }
}
