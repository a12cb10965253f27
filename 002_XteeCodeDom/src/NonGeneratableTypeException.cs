/*
 * An exception for schema types that get no class of their own. HANDLEDASARRAY covers types that
 * are handled as plain arrays.
 */
using System;

namespace Xtee.CodeDom
{
    public class NonGeneratableTypeException : Exception
    {
        public const string HANDLEDASARRAY = "This type will be handled as usual array and won't need a dedicated class.";

        public NonGeneratableTypeException(string message)
            : base(message)
        {
        }
    }
}
