/*
 * Flags that pick which generated outputs a builder targets: class, serializer, or both.
 */
namespace Xtee.CodeDom
{
    using System;

    [Flags]
    public enum CodeBuilderForm
    {
        TargetClass = (1 << 1),
        TargetSerializer = (1 << 2),
        All = (1 << 1) | (1 << 2)
    }
}
