/*
 * Keeps one static, process-wide list of prefix-to-namespace pairs, which either Init overload
 * fills, and looks up a namespace URI by its prefix. Init calls append to the list rather than
 * replace it, so pairs added earlier are found first.
 */
using System;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Xtee.CodeDom.Utils
{
    public class NamespaceResolver
    {
        private static readonly List<XmlQualifiedName> list = new List<XmlQualifiedName>();

        private static bool isInitialized;

        public NamespaceResolver()
        {
        }

        public static string GetBy(string prefix)
        {
            // Before any Init call, the lookup is skipped and every prefix falls through to the
            // exception.
            if (isInitialized)
            {
                foreach (XmlQualifiedName current in list)
                {
                    if (!(current.Name == prefix))
                    {
                        continue;
                    }
                    // The first match in list order is returned.
                    return current.Namespace;
                }
            }
            // Thrown both when Init has not yet run and when no entry has this prefix.
            throw new Exception("Unable to corresponding namespace for prefix : " + prefix);
        }

        public static void Init(XmlSerializerNamespaces ns)
        {
            list.AddRange(ns.ToArray());
            isInitialized = true;
        }

        internal static void Init(ServiceDescription serviceDescription)
        {
            list.AddRange(serviceDescription.Namespaces.ToArray());
            foreach (XmlSchema newSchema in serviceDescription.Types.Schemas)
            {
                XmlQualifiedName[] qualifiedNames = newSchema.Namespaces.ToArray();
                for (int i = 0; i < qualifiedNames.Length; i++)
                {
                    XmlQualifiedName xmlSerializerNamespace = qualifiedNames[i];
                    // A schema prefix that is already listed is skipped, so an earlier entry keeps
                    // that prefix.
                    if (!list.Exists((XmlQualifiedName x) => x.Name == xmlSerializerNamespace.Name))
                    {
                        list.Add(xmlSerializerNamespace);
                    }
                }
            }
            isInitialized = true;
        }
    }
}
