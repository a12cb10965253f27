namespace Xtee.Core.Mime
{
    /// <summary>
    /// The MIME type of a file, taken from its name.
    /// </summary>
    public static class MimeTypes
    {
        public static string GetMimeType(string fileName)
        {
            return System.Web.MimeMapping.GetMimeMapping(fileName);
        }
    }
}
