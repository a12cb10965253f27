/*
 * Wraps an XSD complex type so that code generation can ask for its attributes and content
 * elements as one flat list, its base extension type, its particle kind and a ">"-joined path
 * locating it in the schema. The constructor resolves an extension base through the resolver and
 * wraps it recursively, so the whole extension chain is built up front. GetItems uses that base to
 * skip attributes already declared on it. It flattens nested sequences and choices, marking
 * elements optional where a choice or an optional sequence makes them so. Array types fall back to
 * a single item element produced by XmlSchemaArrayItemTypeWrapper.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using log4net;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core;

namespace Xtee.CodeDom.Wrapper
{
    public class XmlSchemaComplexTypeWrapper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(XmlSchemaComplexTypeWrapper));
        private readonly XmlSchemaComplexType complexType;
        private readonly bool isAbstract;
        /// <summary>
        /// The wrapped base type of a complex-content extension, or null when there is none or the
        /// resolver cannot find it.
        /// </summary>
        private readonly XmlSchemaComplexTypeWrapper extType;

        public ISchemaObjectResolver Resolver { get; private set; }

        public XmlSchemaComplexTypeWrapper(XmlSchemaComplexType complexType, ISchemaObjectResolver resolver)
        {
            Resolver = resolver;
            this.complexType = complexType;
            isAbstract = this.complexType.IsAbstract;
            if (complexType.ContentModel != null
                && complexType.ContentModel.Content is XmlSchemaComplexContentExtension)
            {
                var extension = (XmlSchemaComplexContentExtension)complexType.ContentModel.Content;
                // The base type name is resolved through the resolver and then cast to
                // XmlSchemaComplexType, so the base of a complex-content extension is expected to
                // be a complex type.
                var type = extension.BaseTypeName.ToSchemaType(resolver);
                if (type != null)
                {
                    this.extType = new XmlSchemaComplexTypeWrapper((XmlSchemaComplexType)type, resolver);
                    // An array base is rewrapped as an XmlSchemaArrayItemTypeWrapper over the same
                    // complex type, so callers of GetExtensionType see the array-item view of that
                    // base.
                    if (this.extType.IsArray) this.extType = new XmlSchemaArrayItemTypeWrapper(this.extType.ComplexType, resolver);
                }
            }
        }

        public bool IsArray { get { return this.complexType.IsArray(); } }

        public XmlSchemaComplexType ComplexType
        {
            get { return complexType; }
        }

        public bool IsAbstract
        {
            get { return isAbstract; }
        }

        private XmlSchemaObjectCollection GetChoiceOrSequenceItems(XmlSchemaObject xmlSchemaObject)
        {
            var sequence = xmlSchemaObject as XmlSchemaSequence;
            if (sequence != null)
            {
                return sequence.Items;
            }

            var choice = xmlSchemaObject as XmlSchemaChoice;
            if (choice != null)
            {
                return choice.Items;
            }

            // Only sequences and choices are accepted here. All groups are handled directly in
            // GetItems and never reach this method.
            throw new NotImplementedException("Type " + xmlSchemaObject.GetType().Name + "not expected inside sequence or choice element.");
        }

        /// <summary>
        /// Recursively appends to the collection every element found at any depth of nested
        /// sequences and choices, in document order. Items that are not a sequence, choice or
        /// element are skipped. It changes the schema elements themselves by setting MinOccurs to 0
        /// where they become optional.
        /// </summary>
        private void GetNestedChoiceAndSequenceElementsItems(XmlSchemaObjectCollection collection, XmlSchemaObject xmlSchemaObject)
        {
            var items = GetChoiceOrSequenceItems(xmlSchemaObject);

            foreach (var item in items)
            {
                var sequence = item as XmlSchemaSequence;
                if (sequence != null)
                {
                    GetNestedChoiceAndSequenceElementsItems(collection, sequence);
                    continue;
                }
                var choice = item as XmlSchemaChoice;
                if (choice != null)
                {
                    GetNestedChoiceAndSequenceElementsItems(collection, choice);
                    continue;
                }
                var element = item as XmlSchemaElement;
                if (element != null)
                {
                    if (xmlSchemaObject is XmlSchemaSequence)
                    {
                        // An element inside a sequence becomes optional when the sequence has
                        // MinOccurs 0, or when the sequence sits inside a choice, because then the
                        // whole branch may be absent.
                        if (((XmlSchemaSequence)xmlSchemaObject).MinOccurs == 0 || ((XmlSchemaSequence)xmlSchemaObject).Parent is XmlSchemaChoice)
                        {
                            element.MinOccurs = 0;
                            collection.Add(element);
                        }
                        else collection.Add(element);
                    }
                    else if (xmlSchemaObject is XmlSchemaChoice)
                    {
                        // Only one branch of a choice is present at a time, so every element
                        // directly inside a choice is made optional.
                        element.MinOccurs = 0;
                        collection.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// Returns attributes first, then the elements of the content particle; an array type with
        /// no elements yields only its single array item element. The attributes of an extension
        /// base are left to the base class.
        /// </summary>
        public XmlSchemaObjectCollection GetItems()
        {
            var items = new XmlSchemaObjectCollection();

            if (ComplexType.AttributeUses.Count > 0)
            {
                foreach (DictionaryEntry item in ComplexType.AttributeUses)
                {
                    var attribute = item.Value as XmlSchemaAttribute;
                    // An attribute is skipped when its qualified name also appears in the
                    // extension base's AttributeUses. Items whose value is not an
                    // XmlSchemaAttribute are skipped as well.
                    if (attribute != null && (extType == null || !extType.ComplexType.AttributeUses.Contains((XmlQualifiedName)item.Key)))
                    {
                        // Attributes with an anonymous (inline) type stop generation with
                        // NotImplementedException instead of being skipped.
                        if (attribute.IsAnonymous(Resolver)) throw new NotImplementedException("Anonynous types not supported for attributes. Consider creating concrete type manually.");
                        items.Add(attribute);
                    }
                }
            }

            var particle = GetParticle();
            if (particle != null)
            {
                // The match is on the exact runtime type name, so only these three particle
                // classes are recognised. Any other kind is logged as a warning and contributes no
                // elements.
                switch (particle.GetType().Name)
                {
                    case "XmlSchemaSequence":
                        GetNestedChoiceAndSequenceElementsItems(items, (XmlSchemaSequence)particle);
                        break;
                    case "XmlSchemaAll":
                        // The all group's elements follow the attributes gathered above.
                        foreach (XmlSchemaObject item in ((XmlSchemaAll)particle).Items)
                            items.Add(item);
                        break;
                    case "XmlSchemaChoice":
                        GetNestedChoiceAndSequenceElementsItems(items, (XmlSchemaChoice)particle);
                        break;
                    default:
                        log.Warn(string.Format("Code generation for type {0} not supported - skipping.", particle));
                        break;
                }

                // This fallback applies only when the particle produced nothing and no attributes
                // were gathered, since attributes count toward items.
                if (items.Count == 0 && this.IsArray)
                {
                    return new XmlSchemaObjectCollection() { new XmlSchemaArrayItemTypeWrapper(this.ComplexType, Resolver).GetArrayElement() };
                }
                else return items;
            }

            // With no particle at all, an array type returns only its item element, and any
            // attributes gathered above are not returned.
            if (this.IsArray)
            {
                return new XmlSchemaObjectCollection() { new XmlSchemaArrayItemTypeWrapper(this.ComplexType, Resolver).GetArrayElement() };
            }
            return items;
        }

        public XmlSchemaComplexTypeWrapper GetExtensionType()
        {
            return this.extType;
        }

        public virtual string GetElementPath()
        {
            return GetElementPath(this.complexType, null, null);
        }

        /// <summary>
        /// Walks up the Parent chain, prepending the names of named ancestors to path and adding
        /// one "&gt;" to depth for each element or attribute level met under a non-element parent.
        /// Example: element b in a sequence in top-level complex type T, assuming IsSchemaElement
        /// holds for b only. Step 1 gives path "&gt;" and depth "&gt;&gt;". Step 2, at the
        /// sequence, prepends T to give "T&gt;". The walk ends at the schema node and returns
        /// "&gt;&gt;T&gt;".
        /// </summary>
        public static string GetElementPath(XmlSchemaObject element, string path, string depth)
        {
            if (path == null)
            {
                // depth is reset to ">" on every call while path is still null, so levels counted
                // before any name or ">" has been added to path are discarded.
                depth = ">";
            }

            if (element != null && element.Parent != null)
            {
                // A ">" separator is added only when the parent is not an element. Under an
                // element parent, the parent's name is prepended directly instead, in the step
                // below.
                if (!(element.Parent.IsSchemaElement()))
                {
                    if (element.IsSchemaElement() || element.IsSchemaAttribute())
                    {
                        path = ">" + path;
                        depth += ">";
                    }
                }

                if (element.Parent.IsSchemaElement())
                {
                    path = ((XmlSchemaElement)element.Parent).Name + path;
                }
                else if (element.Parent.IsSchemaComplexType() && element.Parent.Parent is XmlSchema)
                {
                    // Complex and simple types contribute their names only when they are
                    // top-level, meaning their parent is the XmlSchema. Anonymous nested types add
                    // nothing.
                    path = ((XmlSchemaComplexType)element.Parent).Name + path;
                }
                else if (element.Parent is XmlSchemaSimpleType && element.Parent.Parent is XmlSchema)
                {
                    path = ((XmlSchemaSimpleType)element.Parent).Name + path;
                }

                return GetElementPath(element.Parent, path, depth);
            }

            // The walk stops at an object with no Parent, usually the schema itself. The result is
            // the depth marker followed by the path, so a null element returns just ">".
            return depth + path;
        }

        internal XmlQualifiedName GetTypeQualifiedName()
        {
            return this.complexType.QualifiedName;
        }

        public static bool InheritsFromXsdBuiltInType(XmlQualifiedName qualifiedName)
        {
            // Compares only the namespace, so any name in the XSD namespace counts as built-in.
            return qualifiedName.Namespace == XmlSchema.Namespace;
        }

        /// <summary>
        /// The particle is looked for first directly on the type, then inside a complex-content
        /// extension, then inside a complex-content restriction. Null means the type has no element
        /// content, for example simple content.
        /// </summary>
        public XmlSchemaParticle GetParticle()
        {
            if (this.ComplexType.Particle != null)
            {
                return this.ComplexType.Particle;
            }

            if (this.ComplexType.ContentModel != null && this.ComplexType.ContentModel.Content is XmlSchemaComplexContentExtension)
            {
                return ((XmlSchemaComplexContentExtension)this.ComplexType.ContentModel.Content).Particle;
            }

            if (this.ComplexType.ContentModel != null && this.ComplexType.ContentModel.Content is XmlSchemaComplexContentRestriction)
            {
                return ((XmlSchemaComplexContentRestriction)this.ComplexType.ContentModel.Content).Particle;
            }

            return null;
        }

        public static ParticleType GetParticleType(XmlSchemaComplexType cType, ISchemaObjectResolver resolver)
        {
            // A fresh wrapper is built only to reach GetParticle. Its constructor still resolves
            // any extension base through the resolver.
            var particle = new XmlSchemaComplexTypeWrapper(cType, resolver).GetParticle();
            if (particle != null)
            {
                switch (particle.GetType().Name)
                {
                    case "XmlSchemaSequence":
                        return ParticleType.Sequence;
                    case "XmlSchemaAll":
                        return ParticleType.All;
                    case "XmlSchemaChoice":
                        return ParticleType.Choice;
                }
            }
            // Unavailable covers both a missing particle and a particle kind other than sequence,
            // all or choice.
            return ParticleType.Unavailable;
        }
    }
}
