/*
 * A list of MIME transfer encodings with an extra Unknown member; the leading underscores are
 * there because C# names cannot start with a digit.
 */
namespace Xtee.Core.Mime
{
    public enum TransferEncoding
    {
        QuotedPrintable,
        Base64,
        _7bit,
        _8bit,
        Binary,
        Unknown
    }
}
