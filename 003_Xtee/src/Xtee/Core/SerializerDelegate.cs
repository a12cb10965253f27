/*
 * A delegate that takes an object and returns an AbstractXteeSerializable.
 */
using Xtee.Core.Types;

namespace Xtee.Core
{
    public delegate AbstractXteeSerializable SerializerDelegate(object clazz);
}
