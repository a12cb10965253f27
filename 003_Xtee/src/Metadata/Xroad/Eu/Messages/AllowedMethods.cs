/*
 * Represents the allowedMethods request body, which has no fields, so its copy constructor copies
 * nothing.
 */
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System;


namespace Metadata.Xroad.Eu.Messages
{

    [System.Serializable()]
    public class AllowedMethods 
    {

        public AllowedMethods()
        {
        }

        protected AllowedMethods(AllowedMethods allowedMethods)
        {
        }
    }
}
