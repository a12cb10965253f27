/*
 * Holds an operation name with its input and output message types and its input and output header
 * types. All five are set once by the constructor and have private setters.
 */
using System;

namespace Xtee.Core
{
    public class OperationInfo
    {
        public string Name { get; private set; }
        public Type InputMessageType { get; private set; }
        public Type OutputMessageType { get; private set; }
        public Type InputHeaderType { get; private set; }
        public Type OutputHeaderType { get; private set; }

        public OperationInfo(string name, Type inputMessageType, Type outputMessageType, Type inputHeaderType, Type outputHeaderType)
        {
            Name = name;
            InputMessageType = inputMessageType;
            OutputMessageType = outputMessageType;
            InputHeaderType = inputHeaderType;
            OutputHeaderType = outputHeaderType;
        }
    }
}
