/*
 * Reads texts out of XML Schema annotations. GetAppinfoList maps element names to inner texts from
 * the markup of the first appinfo item, falling back to the first documentation item only when no
 * appinfo exists. GetAppinfo then picks the xtee:title entry, or otherwise any entry, trimmed.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Xml.Schema;

namespace Xtee.CodeDom.Utils
{
    public class AnnotationHelper
    {

        /// <summary>
        /// Annotatiooni sisust ekstraktitakse v2lja appinfo tag sei6s olev info ( mis kujul see info v6ib olla tuleb antud matmiseeskeemi teadmiste p6hjal )
        /// </summary>
        /// <param name="annot"></param>
        /// <returns> allise annotatsiooni korral tongastab appinfo tagisisu , allise puudumise korral tagastab documentationi tagisisu ,kui viimasenagi puudub tagastab tühja kollektsiooni</returns>
        public static Dictionary<string,string> GetAppinfoList(XmlSchemaAnnotation annot)
        {
            // A null annotation gives an empty dictionary, which makes GetAppinfo return an empty
            // string.
            if (annot == null) return new Dictionary<string, string>();
            Dictionary<string, string> documentation = new Dictionary<string, string>();
            
            foreach (XmlSchemaObject item in annot.Items)
            {
                
                if (item is XmlSchemaAppInfo)
                {
                    XmlSchemaAppInfo info = (XmlSchemaAppInfo)item;
                    for (int i = 0; i <= info.Markup.Length - 1; i++)
                    {
                        var markup = info.Markup[i];
                        // Repeated element names keep only the first text.
                        if (!documentation.ContainsKey(markup.Name)) documentation.Add(markup.Name, markup.InnerText);
                    }
                    // Returns after the first appinfo item even if it had no markup, so later
                    // appinfo items and all documentation are ignored.
                    return documentation;
                }
            }
 
            foreach (XmlSchemaObject item in annot.Items)
            {
                if (item is XmlSchemaDocumentation)
                {
                    XmlSchemaDocumentation docus = (XmlSchemaDocumentation)item;
                    for (int i = 0; i <= docus.Markup.Length - 1; i++)
                    {   
                        var markup = docus.Markup[i];
                        // Plain text inside documentation is a text node, so it is stored under
                        // the node name #text.
                        if (!documentation.ContainsKey(markup.Name)) documentation.Add(markup.Name, markup.InnerText);
                        
                    }
                    return documentation;
                }
            }
            return documentation;
        }

        public static string GetAppinfo(XmlSchemaAnnotation annot)
        {
            Dictionary<string, string> documentation = GetAppinfoList(annot);
            foreach (var doc in documentation){
                // The key match uses the full qualified element name, prefix included.
                if(doc.Key=="xtee:title")return doc.Value.Trim();
            }
            // Without a title entry the first entry the dictionary enumerates is returned; an
            // empty dictionary falls through to the empty string.
            foreach (var doc in documentation)
            {
                return doc.Value.Trim();
            }
            return string.Empty;
        }

    }
}
