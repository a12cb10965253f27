/*
 * Carries a non-technical SOAP fault. The message is the fault's ToString text, taken once at
 * construction. The fault object stays readable and replaceable through Fault.
 */
using System;
using Xtee.Core.Envelope;

namespace Xtee.Core.Exceptions
{
    public class XteeSoapNonTechnicalFault : Exception
    {
        private NonTechnicalFault fault;


		public XteeSoapNonTechnicalFault(NonTechnicalFault fault) : base(fault.ToString())
        {
            this.fault = fault;
        }

        public NonTechnicalFault Fault       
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
