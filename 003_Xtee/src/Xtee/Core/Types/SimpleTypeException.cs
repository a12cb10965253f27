/*
 * Exceptions raised by simple-type validation: one for a failed pattern match, the other for every
 * other failed facet.
 */
using System;
namespace Xtee.Core.Types
{

	public class XteeSimpleTypePatternMismatchException : Exception
	{
		public XteeSimpleTypePatternMismatchException(String message): base(message)
		{
			
		}
	}

    public class XteeSimpleTypeValidationException : Exception
    {
        public XteeSimpleTypeValidationException(String message)
            : base(message)
        {

        }
    }


}
