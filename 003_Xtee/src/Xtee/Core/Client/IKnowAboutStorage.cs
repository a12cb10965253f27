/*
 * Exposes the command files an object keeps, through one read-only property.
 */
namespace Xtee.Core.Client
{
    public interface IKnowAboutStorage
    {
        CommandFiles CommandFiles { get; }
    }
}
