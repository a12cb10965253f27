namespace Xtee.Core.Adapter
{
    /// <summary>
    /// An adapter or gateway failure the handlers report as a SOAP fault.
    /// </summary>
    public class XteeException : System.Exception
    {
        public XteeException(string message) : base(message)
        {
        }

        public XteeException(string message, System.Exception innerException):base(message, innerException)
        {
        }
    }
}
