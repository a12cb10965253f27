/*
 * Two header kinds, Input and Output.
 */
namespace Xtee.Core.Services.Description
{
    public enum HeaderType
    {
        Input,
        Output,
    }
}
