/*
 * Typed wrapper over ConfigurationElementCollection for add/remove/clear lists: it creates
 * elements of T and exposes typed indexers plus add, remove and clear. It also holds the fallback
 * for choosing a request processor, which subclasses call when their own lookup finds nothing.
 */
using System.Configuration;
using Xtee.Core.Adapter.Service;
using Xtee.Core.Envelope;

namespace Xtee.Core.Adapter.Config
{
    public class BaseConfigurationElementCollection<T> : ConfigurationElementCollection where T : ConfigurationElement, new()
    {
        #region Overrides of ConfigurationElementCollection
        protected override ConfigurationElement CreateNewElement(string elementName)
        {
            return base.CreateNewElement(elementName);
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            // AddRemoveClearMap lets the configuration file use add, remove and clear entries,
            // merged with inherited configuration.
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }
        #endregion
        #region Overrides of BaseConfigurationElementCollection<XteeOperationConfigElement>

        /// <summary>
        /// Fallback chain: a listMethods request always gets a fresh ListMethodsService. Any other
        /// request throws XteeException, with a message chosen by whether the envelope carries an
        /// operation identifier or only a name.
        /// </summary>
        public virtual object GetRequestProcessorService(ISoapEnvelope envelope)
        {
            
            if (envelope.OperationName == "listMethods")
                return new ListMethodsService();
            if(envelope.Operation != null)
                throw new XteeException(string.Format("Cannot find convenient service configured for operation : {0};", envelope.Operation));
            if (string.IsNullOrEmpty(envelope.OperationName))
            {
                throw new XteeException(string.Format("Cannot find convenient service configured for operation : {0}.", envelope.OperationName));
            }
            throw new XteeException(string.Format("Failed to find convenient service."));
        }   

        public new string AddElementName
        {
            get { return base.AddElementName; }
            set { base.AddElementName = value; }
        }

        public new string ClearElementName
        {
            get { return base.ClearElementName; }
            set { base.ClearElementName = value; }
        }

        public new string RemoveElementName
        {
            get { return base.RemoveElementName; }
        }

        public new int Count
        {
            get { return base.Count; }
        }
        
        public new T this[int index]
        {
            get
            {
                return (T)BaseGet(index);
            }
            set
            {
                // Replacing at an index first removes the element there, then inserts the new one
                // at the same position.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        public new T this[string Name]
        {
            get
            {
                return (T)BaseGet(Name);
            }
        }

        public int IndexOf(T element)
        {
            return BaseIndexOf(element);
        }

        public void Add(T element)
        {
            BaseAdd(element);
        }
        /// <summary>
        /// Passes false as throwIfExists, so adding an element whose key is already present raises
        /// no error.
        /// </summary>
        protected override void BaseAdd(ConfigurationElement element)
        {
            BaseAdd(element, false);
        }

        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        public void Remove(string name)
        {
            BaseRemove(name);
        }

        public void Clear()
        {
            BaseClear();
        }

        /// <summary>
        /// Subclasses return the real key that tells elements apart, as OperationCollection does.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return null;
        }
        #endregion
    }
}
