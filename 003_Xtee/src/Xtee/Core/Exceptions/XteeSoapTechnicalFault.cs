/*
 * Carries a technical SOAP fault, using its ToString text as the message. Setting Fault later
 * replaces the object but does not change the message text.
 */
using System;
using Xtee.Core.Envelope;

namespace Xtee.Core.Exceptions
{
    public class XteeSoapTechnicalFault : Exception
    {
        private Fault fault;

        public XteeSoapTechnicalFault(Fault fault) : base(fault.ToString())
        {
            this.Fault = fault;
        }

        public Fault Fault       
        {
            get
            {
                return fault;
            }

            set
            {
                fault = value;
            }
        }

    }
}
