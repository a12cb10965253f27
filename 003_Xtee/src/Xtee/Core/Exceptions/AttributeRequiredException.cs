/*
 * Reports that a required attribute is missing, putting the given name in brackets in the message.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class AttributeRequiredException : Exception
    {
        public AttributeRequiredException(string name) : base(string.Format("Attribute [{0}] is required!", name))
        {
        }

    }
}
