using System;
using System.Collections.Generic;
using System.Xml;

namespace Xtee.Core
{
    /// <summary>
    /// Resolves schema locations for a WSDL's schema set: a relative location is taken against the
    /// WSDL's own location (schemas read from a WSDL carry no base URI), and the published locations
    /// of the well-known schemas are served from the bundled copies, so no network is needed.
    /// </summary>
    public class BundledSchemaResolver : XmlUrlResolver
    {
        private static readonly Dictionary<string, string> BundledLocations = new Dictionary<string, string>
        {
            { "http://schemas.xmlsoap.org/wsdl/soap/", "soap.xsd" },
            { "http://schemas.xmlsoap.org/soap/encoding/", "soapenc.xsd" },
            { "http://schemas.xmlsoap.org/wsdl/", "wsdl.xsd" },
            { "http://www.w3.org/1999/xlink.xsd", "xlink.xsd" },
            { "http://www.w3.org/2001/xml.xsd", "xml.xsd" },
            { "http://x-tee.riik.ee/xsd/xtee.xsd", "xtee.xsd" },
            { "http://x-road.eu/xsd/xroad.xsd", "xrd.xsd" },
            { "http://x-road.eu/xsd/identifiers.xsd", "identifiers.xsd" },
            { "http://ws-i.org/profiles/basic/1.1/swaref.xsd", "swaref.xsd" },
        };

        private readonly Uri _wsdlUri;

        public BundledSchemaResolver(WsdlLocation wsdlLocation)
        {
            if (wsdlLocation != null) _wsdlUri = new Uri(wsdlLocation.FullPath);
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            return base.ResolveUri(baseUri ?? _wsdlUri, relativeUri);
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            string name;
            if (BundledLocations.TryGetValue(absoluteUri.AbsoluteUri, out name))
            {
                return typeof(Schema.XsdByte).Assembly.GetManifestResourceStream(typeof(Schema.XsdByte).Namespace + "." + name);
            }
            return base.GetEntity(absoluteUri, role, ofObjectToReturn);
        }
    }
}
