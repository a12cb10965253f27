/*
 * A configuration element that holds one required value attribute, which is one alternate name of
 * a producer. The string constructor lets a collection create the element with its value already
 * set.
 */
using System.Configuration;

namespace Xtee.Core.Adapter.Gateway.Config
{
    public class AlternateNameConfigElement : ConfigurationElement
    {
        public AlternateNameConfigElement() { }

        public AlternateNameConfigElement(string Value)
        {
            this.Value = Value;
        }

        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get
            {
                return (string)this["value"];
            }
            set
            {
                this["value"] = value;
            }
        }
    }
}
