/*
 * Configuration collection of assembly-name elements, keyed by AssemblyName and edited in config
 * through add, remove and clear tags. A new collection starts with one default element named after
 * the calling assembly. ToStringArray turns the entries into a plain list of assembly names. The
 * public members forward to the protected Base* methods of ConfigurationElementCollection.
 */
using System;
using System.Configuration;

namespace Xtee.Core.Config {
    //Klass, määrab teenuste assemblydesse jäävad ühtejooksvad otse X-teega seotud tüübid
    
	public class XteeTypesAssembliesCollection : ConfigurationElementCollection {

        /// <summary>
        /// Copies each element's AssemblyName in index order; an empty collection yields an empty
        /// array.
        /// </summary>
        internal String[] ToStringArray() {
            Array array = Array.CreateInstance(typeof(String), this.Count);
            for (int i = 0; i <= this.Count-1; i++) {
                array.SetValue(this[i].AssemblyName, i);
            }
            return (String[])array;
        }
        //Konstruktorid

        #region Public Build-In Class Properties
        public XteeTypesAssembliesCollection() {
            // The collection starts with one element whose AssemblyName, and therefore its key,
            // comes from the parameterless element constructor.
            XteeTypeAssemblyConfigElement element = (XteeTypeAssemblyConfigElement)CreateNewElement();
            Add(element);
        }

        /// <summary>
        /// AddRemoveClearMap lets the config section use add, remove and clear tags on this
        /// collection.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType {
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        protected override ConfigurationElement CreateNewElement() {
            return new XteeTypeAssemblyConfigElement();
        }

        /// <summary>
        /// The element name passed in becomes the new element's assembly name.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string elementName) {
            return new XteeTypeAssemblyConfigElement(elementName);
        }

        /// <summary>
        /// Elements are keyed by AssemblyName, so entries with the same assembly name share one
        /// key.
        /// </summary>
        protected override Object GetElementKey(ConfigurationElement element) {
            return ((XteeTypeAssemblyConfigElement)element).AssemblyName;
        }

        public string AddElementName {
            get { return base.AddElementName; }
            set { base.AddElementName = value; }
        }

        public string ClearElementName {
            get { return base.ClearElementName; }
            set { base.ClearElementName = value; }
        }

        public string RemoveElementName {
            get { return base.RemoveElementName; }
        }

        public new int Count {
            get { return base.Count; }
        }

        public XteeTypeAssemblyConfigElement this[int index] {
            get {
                return (XteeTypeAssemblyConfigElement)BaseGet(index);
            }
            // Replaces in place: any element already at the index is removed first, then the new
            // one is inserted at that same position.
            set {
                if (BaseGet(index) != null) {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        public new XteeTypeAssemblyConfigElement this[string Name] {
            get {
                return (XteeTypeAssemblyConfigElement)BaseGet(Name);
            }
        }

        public int IndexOf(XteeTypeAssemblyConfigElement element) {
            return BaseIndexOf(element);
        }

        public void Add(XteeTypeAssemblyConfigElement element) {
            BaseAdd(element);
        }

        /// <summary>
        /// Passes throwIfExists as false, so adding an element whose AssemblyName already exists
        /// does not throw.
        /// </summary>
        protected override void BaseAdd(ConfigurationElement element) {
            base.BaseAdd(element, false);
        }

        /// <summary>
        /// Looks the item up by index first and then removes it by its key; an item not in the
        /// collection is ignored.
        /// </summary>
        public void Remove(XteeTypeAssemblyConfigElement item) {
            if (BaseIndexOf(item) >= 0)
                BaseRemove(item.AssemblyName);
        }

        public void RemoveAt(int index) {
            BaseRemoveAt(index);
        }

        public void Remove(string name) {
            BaseRemove(name);
        }

        public void Clear() {
            BaseClear();
        }
        #endregion
    }
}
