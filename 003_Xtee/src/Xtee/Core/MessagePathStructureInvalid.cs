/*
 * Exception that only passes a caller-supplied message to the base Exception.
 */
using System;

namespace Xtee.Core
{
    public class MessagePathStructureInvalid : Exception
    {
        public MessagePathStructureInvalid(string message) : base(message){}
    }
}
