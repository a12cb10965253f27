/*
 * A configuration element with one required location attribute. The string constructor lets
 * ServiceDesriptionCollection create an element with its location already set; that location then
 * serves as the element's key in the collection.
 */
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public class XteeServiceDesriptionConfigElement : ConfigurationElement, IXteeServiceDesriptionConfigElement
    {
        public XteeServiceDesriptionConfigElement() {}

        public XteeServiceDesriptionConfigElement(string location)
        {
            this.Location = location;
        }

        [ConfigurationProperty("location", IsRequired = true)]
        public string Location
        {
            get
            {
                return (string)this["location"];
            }
            set
            {
                this["location"] = value;
            }
        }
    }
}
