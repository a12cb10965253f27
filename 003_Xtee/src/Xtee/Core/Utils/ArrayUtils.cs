/*
 * Checks whether a non-generic collection is non-null and holds at least one element.
 */
using System.Collections;

namespace Xtee.Core.Utils
{
     public sealed class ArrayUtils
     {
         public static bool HasLength(ICollection collection)
         {
             return collection != null && collection.Count != 0;
         }
     }
}
