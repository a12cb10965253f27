/*
 * Delegate signature for a method that returns an entity object.
 */
namespace Xtee.Core
{
    public delegate object EntityObjectDelegate();
}
