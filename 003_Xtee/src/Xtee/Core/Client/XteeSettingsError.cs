/*
 * Exception for settings errors that only passes its message to Exception.
 */
using System;

namespace Xtee.Core.Client {

    public class XteeSettingsError : Exception {
        public XteeSettingsError( string message )
            : base( message ) {
        }

    }

}
