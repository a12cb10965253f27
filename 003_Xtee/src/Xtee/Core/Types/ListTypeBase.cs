using System;
using System.Collections.Generic;

namespace Xtee.Core.Types
{
    /// <summary>
    /// Base of the generated xs:list simple types: the value is the list of items, written as the
    /// items' text separated by single spaces.
    /// </summary>
    [Serializable]
    public abstract class ListTypeBase<T> : SimpleTypeArray<IList<T>>
    {
        /// <summary>
        /// Splits the text on white space and parses each item with ParseElement.
        /// </summary>
        protected ListTypeBase(string value)
            : base(new List<T>())
        {
            foreach (string item in value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                Value.Add(ParseElement(item));
        }

        protected ListTypeBase(IList<T> value)
            : base(value) { }

        /// <summary>
        /// Builds an item through the item type's string constructor.
        /// </summary>
        public virtual T ParseElement(string value)
        {
            return (T)Activator.CreateInstance(typeof(T), value);
        }

        public override string ToString()
        {
            return string.Join(" ", Value);
        }
    }
}
