/*
 * Response for listing methods, whose Keha body is a list of strings.
 */
using System.Collections.Generic;

namespace Xtee.Core.Envelope
{
    public interface IListMethodsResponse
    {
        List<string> Keha { get; set; }
    }
}
