/*
 * Exception whose message carries only the element node name passed to it.
 */
using System;


namespace Xtee.Core.Exceptions
{
    public class NillableNotAllowedException : Exception
    {
        public NillableNotAllowedException(string element)
            : base(string.Format("Element node : {0}. ", element))
        {
        }

    }
}
