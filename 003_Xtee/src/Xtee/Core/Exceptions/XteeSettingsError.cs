/*
 * Settings exception that passes its message straight to the base Exception.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class XteeSettingsError : Exception
    {
        public XteeSettingsError(String message) : base(message)
        {
        }

    }
}
