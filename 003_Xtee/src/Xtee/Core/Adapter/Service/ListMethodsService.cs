/*
 * Answers listMethods with every service identifier in the adapter configuration, whatever the
 * request and header hold.
 */
using System.Collections.Generic;
using Metadata.Xroad.Eu.Headers;
using Metadata.Xroad.Eu.Messages;
using Xroad.Eu.Xsd.Identifiers;

namespace Xtee.Core.Adapter.Service
{
    public class ListMethodsService : IXteeServiceHandler<ListMethods, ListMethodsInputHeader, ListMethodsResponse>
    {
        public ListMethodsResponse ProcessRequest(ListMethods input, ListMethodsInputHeader header)
        {
            return CreateResponse();
        }

        private static ListMethodsResponse CreateResponse()
        {
            var methods = new List<XRoadServiceIdentifierType>();
            // Without the section, the answer is an empty list instead of an error. string.Empty
            // turns off the subsystem filter.
            if(Configurator.ConfigExists)
                methods.AddRange(Configurator.GetConfig().GetMethodList(string.Empty));
            return new ListMethodsResponse {ListMethodsResponse0 = methods};
        }
    }
}
