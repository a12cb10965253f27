/*
 * NameTable pre-filled with the SOAP envelope, XML Schema and schema-instance URIs and some common
 * names and prefixes. XML readers that share it get the same atomized strings back for these
 * names. The Add overrides only forward to the base.
 */
using System.Xml;

namespace Xtee.Core.Types
{
	public class XteeNameTable : NameTable
	{
	    public XteeNameTable()
	    {
            base.Add("true");
            base.Add("keha");
            base.Add("http://schemas.xmlsoap.org/soap/envelope/");
            base.Add("http://www.w3.org/2001/XMLSchema");
            base.Add("http://www.w3.org/2001/XMLSchema-instance");
            base.Add("Fault");
            base.Add("Body");
            base.Add("SOAP-ENC");
            base.Add("xsd");
            base.Add("xsi");
            base.Add("xmlns");
        }

        public override string Add(string key)
        {
            return base.Add(key);
        }

        public override string Add(char[] key, int start, int len)
        {
            return base.Add(key, start, len);
        }
	}
}
