/*
 * Lists the metadata operations allowedMethods and listMethods. Each is an OperationInfo with its
 * request, response, input header and output header types. Namespace starts as "Metadata.Xroad.Eu"
 * and can be replaced through the virtual property.
 */
#pragma warning disable 1591
using System.Collections.Generic;

using Metadata.Xroad.Eu.Headers;
using Metadata.Xroad.Eu.Messages;

using Xtee.Core;
using Xtee.Core.Attributes;
using Xtee.Core.Client;


namespace Xtee.XteeAdapter.Metadata
{
    public class XteeOperationMetainfoList : List<OperationInfo>, IXteeOperationMetainfoList
    {
        private string _namespace;

        public XteeOperationMetainfoList()
        {
            _namespace = "Metadata.Xroad.Eu";

            // Each entry pairs a name with the message and header types its serializers are chosen
            // by.
            Add(new OperationInfo("allowedMethods", typeof(AllowedMethods), typeof(AllowedMethodsResponse), typeof(AllowedMethodsInputHeader), typeof(AllowedMethodsOutputHeader)));
            Add(new OperationInfo("listMethods", typeof(ListMethods), typeof(ListMethodsResponse), typeof(ListMethodsInputHeader), typeof(ListMethodsOutputHeader)));
        }

        public virtual string Namespace
        {
            get { return _namespace;}
            set {
                _namespace = value;
            }
        }
    }
}
#pragma warning restore 1591
