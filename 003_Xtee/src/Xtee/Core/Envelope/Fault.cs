/*
 * Holds the four parts of a SOAP fault as mutable properties: code, string, actor and detail. One
 * constructor builds a fault from an exception, and a protected one copies another fault.
 */
using System;

namespace Xtee.Core.Envelope
{
    public class Fault
    {
        private string __faultcode;
        private string __faultstring;
        private string __faultactor;
        private object _detail;

        public Fault()
        {
            
        }

        /// <summary>
        /// Detail is listed before actor, and each part is on its own CRLF-terminated line; a null
        /// part prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return
                String.Format("Code: {0}\r\nFaultString: {1}\r\nDetail: {2}\r\nActor: {3}\r\n", __faultcode, __faultstring,
                              _detail, __faultactor);
        }

        /// <summary>
        /// Maps an exception to a fault: its type name becomes the code, its message the string,
        /// and its full ToString text the detail. A null actor becomes an empty string.
        /// </summary>
        public Fault(Exception e, Uri actor) 
            : this(e.GetType().Name, e.Message, (actor == null ? String.Empty : actor.ToString()), e.ToString())
        {}

        public Fault(string faultcode, string faultstring, string faultactor, string detail)
        {
            __faultcode = faultcode;
            __faultstring = faultstring;
            __faultactor = faultactor;
            _detail = detail;
        }

        /// <summary>
        /// Copies through the virtual properties, so a subclass that overrides a getter decides
        /// what is copied; Detail is copied as a reference.
        /// </summary>
        protected Fault(Fault fault)
        {
            __faultcode = fault.Faultcode;
            __faultstring = fault.Faultstring;
            __faultactor = fault.Faultactor;
            _detail = fault.Detail;
        }

        public virtual string Faultcode
        {
            get
            {
                return __faultcode;
            }
            set
            {
                __faultcode = value;
            }
        }

        public virtual string Faultstring
        {
            get
            {
                return __faultstring;
            }
            set
            {
                __faultstring = value;
            }
        }

        public virtual string Faultactor
        {
            get
            {
                return __faultactor;
            }
            set
            {
                __faultactor = value;
            }
        }

        public virtual object Detail
        {
            get
            {
                return _detail;
            }
            set
            {
                _detail = value;
            }
        }
    }
}
