/*
 * Configuration element that holds a single required assemblyName attribute. The parameterless
 * constructor fills it with the full name of the assembly that called it. The string constructor
 * takes the name from its argument instead.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace Xtee.Core.Config {
    //Klass, määrab teenuste assemblydesse jäävad ühtejooksvad otse X-teega seotud tüübid
    public class XteeTypeAssemblyConfigElement : ConfigurationElement {

        //Atribuutide määrangud
        #region Public Build-In Class Properties

        public XteeTypeAssemblyConfigElement() {
            // GetCallingAssembly returns the assembly of whichever method invoked this
            // constructor, such as the collection's CreateNewElement when configuration is loaded.
            this["assemblyName"] = Assembly.GetCallingAssembly().FullName;
        }

        public XteeTypeAssemblyConfigElement(String assemblyName) {
            AssemblyName = assemblyName;
        }

        [ConfigurationProperty("assemblyName", IsRequired = true)]
        public String AssemblyName {
            get { return (String)this["assemblyName"]; }
            set { this["assemblyName"] = value; }
        }

        #endregion
    }
}
