/*
 * MIME content-transfer-encoding values, marked serializable.
 */
namespace Xtee.Core.Mime
{
    [System.Serializable]
    public enum MimeContentTransferEncoding
    {
        SevenBit,
        EightBit,
        Binary,
        QuotedPrintable,
        Base64
    }
}
