/*
 * A list of operation info entries that also carries a single namespace string.
 */
using System.Collections.Generic;

namespace Xtee.Core
{
    public interface IXteeOperationMetainfoList : IList<OperationInfo>
    {
        string Namespace { get; set; }
    }
}
