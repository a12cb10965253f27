/*
 * Checks a wrapped HTTP exchange before processing: the context must exist, a POST must carry a
 * non-empty request body, and the response stream and both header collections must be present.
 * Missing parts throw ArgumentNullException, except an empty POST body, which throws
 * XteeException.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;

namespace Xtee.Core.Adapter {
    public class HttpContextValidator {

        public void Validate( HttpContextWrapper context ) {

            if ( context == null ) throw new ArgumentNullException( "context" );

            // Non-POST requests such as GET may have no body, but a stream-based wrapper reports
            // IsPost as true, so it always needs one.
            if ( context.IsPost && 
                ( context.RequestStream == null || context.RequestStream.Length == 0 ) ) {
                 
                throw new XteeException( "Puudub teenuse sisend!" );
            }

            ValidateArguments( context.ResponseStream, context.RequestHeaders, context.ResponseHeaders );
        }

        void ValidateArguments( Stream rawOutput, NameValueCollection inputHeaders, NameValueCollection ouputHeaders ) {

            if ( rawOutput == null ) throw new ArgumentNullException( "rawOutput", "rawOutput cannot be null;" );
            if ( inputHeaders == null ) throw new ArgumentNullException( "inputHeaders", "inputHeaders cannot be null;" );
            if ( ouputHeaders == null ) throw new ArgumentNullException( "ouputHeaders", "ouputHeaders cannot be null;" );

        }
    
    }
}
