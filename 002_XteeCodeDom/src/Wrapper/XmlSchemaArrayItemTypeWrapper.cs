/*
 * Wraps a complex type that models an array and keeps the schema element that describes one array
 * item, which GetElementPath then uses. When the content has an all or sequence particle, the item
 * element is its first member. Otherwise the element is built from the restriction's arrayType
 * attribute through XmlSchemaElementFactory.
 */
using System;
using System.Xml.Schema;
using Xtee.Core;
using Xtee.Core.Services.Description;

namespace Xtee.CodeDom.Wrapper
{
    public class XmlSchemaArrayItemTypeWrapper : XmlSchemaComplexTypeWrapper
    {

        private readonly XmlSchemaElement arrElement;
        public XmlSchemaArrayItemTypeWrapper(XmlSchemaComplexType type, ISchemaObjectResolver resolver)
            : base(type, resolver)
        {
            if(ComplexType.ContentModel != null && ComplexType.ContentModel.Content is XmlSchemaComplexContentRestriction)
            {
                var restriction = (XmlSchemaComplexContentRestriction) ComplexType.ContentModel.Content;
                if(restriction.BaseTypeName.ToSchemaElement(Resolver).IsArray())
                {
                    if(restriction.Particle is XmlSchemaAll)
                        arrElement = (XmlSchemaElement)((XmlSchemaAll)restriction.Particle).Items[0];
                    else if(restriction.Particle is XmlSchemaSequence)
                        arrElement = (XmlSchemaElement)((XmlSchemaSequence)restriction.Particle).Items[0];
                    else
                        arrElement = GetArrayElement(ComplexType, Resolver);
                }
                
            }
            // ContentTypeParticle is filled in by schema compilation from the type's effective
            // content model.
            if(ComplexType.ContentTypeParticle is XmlSchemaAll)
                arrElement = (XmlSchemaElement)((XmlSchemaAll)ComplexType.ContentTypeParticle).Items[0];
            else if(ComplexType.ContentTypeParticle is XmlSchemaSequence)
                arrElement = (XmlSchemaElement)((XmlSchemaSequence)ComplexType.ContentTypeParticle).Items[0];
            else
                arrElement = GetArrayElement(ComplexType, Resolver);
        }

        /// <summary>
        /// Throws unless type.IsArray() holds, then casts the content model to a restriction, so
        /// the type must carry one. The first item of the particle must be an element, or the cast
        /// fails.
        /// </summary>
        public static XmlSchemaElement GetArrayElement(XmlSchemaComplexType type, ISchemaObjectResolver resolver)
        {
            if(!type.IsArray())
                throw new Exception("Must be Array!");

            var restriction = (XmlSchemaComplexContentRestriction)type.ContentModel.Content;
            if(restriction.Particle is XmlSchemaAll)
            {
                return (XmlSchemaElement)((XmlSchemaAll)restriction.Particle).Items[0];
            }
            if(restriction.Particle is XmlSchemaSequence)
            {
                return (XmlSchemaElement)((XmlSchemaSequence)restriction.Particle).Items[0];
            }
            return XmlSchemaElementFactory.Create(restriction, resolver);
        }

        /// <summary>
        /// The array item element, not the wrapped type's own element, starts the path; the two
        /// null arguments are passed on unchanged.
        /// </summary>
        public override string GetElementPath()
        {
            return GetElementPath(GetArrayElement(), null, null);
        }

        public XmlSchemaElement GetArrayElement()
        {
            return arrElement;
        }
    }
}
