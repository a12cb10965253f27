/*
 * Generates C# source files from an XmlSchema. Each global complex type that is not a SOAP-encoded
 * array is loaded into a ClassInfo, and ComplexTypeClassWriter then writes its entity, interface
 * and serializer files. Each global simple type is written by SimpleTypeClassWriter. Target files
 * are created empty if missing and handed to FileCompiler builders. Model files go under the model
 * root and serializers under a separate root, in per-namespace subfolders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Schema;
using Xtee.CodeDom.Filewriter;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Wrapper;
using Xtee.CodeDom.Utils;
using log4net;

namespace Xtee.CodeDom
{
    public class XsdGen
    {
        private readonly string outputPath;
        private readonly XmlSchema schema;
        private readonly string serializersOutput;

        public XsdGen(XmlSchema schema, string modelOutputPath, string serializersOutput)
        {
            this.schema = schema;
            this.serializersOutput = serializersOutput;
            outputPath = modelOutputPath;
        }

        public void Write()
        {
            // The empty foreach is what runs the generation: the Write overload for schema objects
            // is an iterator and does nothing until it is enumerated.
            foreach (DictionaryEntry entry in schema.SchemaTypes)
                foreach (var generated in Write((XmlSchemaObject)entry.Value, true, true, true)) { }
        }

        /// <summary>
        /// As an iterator, this writes files only while the result is being enumerated. It yields a
        /// ClassInfo only for complex types that are written. A simple type is written during
        /// enumeration but yields nothing, and any other schema object yields nothing.
        /// </summary>
        public IEnumerable<ClassInfo> Write(XmlSchemaObject obj, bool buildentities, bool buildinterfaces, bool buildserializers)
        {
            if (obj is XmlSchemaComplexType)
            {
                XmlSchemaComplexTypeWrapper schemacomplextype = new XmlSchemaComplexTypeWrapper((XmlSchemaComplexType)obj);
                if (!schemacomplextype.IsSoapEncArray())
                {
                    ClassInfo classinfo = ClassInfo.Load(schemacomplextype, null);
                    Write(classinfo, buildinterfaces, buildentities, buildserializers);
                    yield return classinfo;
                }
            }
            else if (obj is XmlSchemaSimpleType)
            {
                Write(SimpleTypeClassInfo.Load((XmlSchemaSimpleType)obj));
            }
        }

        public void Write(SimpleTypeClassInfo obj)
        {
            // Paths are built by plain concatenation with no separator after outputPath, so the
            // root must already end with one, for example "C:\\out\\" + "Ns\\SimpleTypes".
            var path = new EntityClassNameInfo(obj.NameInfo.QualifiedName).Namespace + "\\SimpleTypes";

            if (!Directory.Exists(outputPath + path))
                Directory.CreateDirectory(outputPath + path);
            string file = outputPath + path + "\\" + new EntityClassNameInfo(obj.NameInfo.QualifiedName).Name + ".cs";
            if (!File.Exists(file))
                File.Create(file).Close();
            SimpleTypeClassWriter writer = new SimpleTypeClassWriter(new FileCompiler(file), obj);
            writer.Build();
        }

        /// <summary>
        /// Returns the created paths by position: [0] entities, [1] interfaces and [2] serializers.
        /// A slot stays null when its flag is false, and ComplexTypeClassWriter then receives a
        /// null builder for it.
        /// </summary>
        public string[] Write(ClassInfo classinfo, bool buildinterfaces, bool buildentities, bool buildserializers)
        {
            ICodeBuilder entitiesbuilder = null;
            ICodeBuilder interfacesbuilder = null;
            ICodeBuilder serializersbuilder = null;

            var output = new string[3];

            if (buildinterfaces)
            {
                string path = classinfo.NameInfo.Namespace + "\\Interfaces";
                if (!Directory.Exists(outputPath + path))
                    Directory.CreateDirectory(outputPath + path);
                // Angle brackets in generic names become underscores, so a class named "List<Foo>"
                // produces the interface file "IList_Foo_.cs".
                string file = outputPath + path + "\\I" + classinfo.NameInfo.Name.Replace('<','_').Replace('>','_') + ".cs";
                if (!File.Exists(file))
                    File.Create(file).Close();
                interfacesbuilder = new FileCompiler(file);
                output[1] = file;
            }

            if (buildentities)
            {
                string path = classinfo.NameInfo.Namespace + "\\Entities";
                if (!Directory.Exists(outputPath + path))
                    Directory.CreateDirectory(outputPath + path);
                string file = outputPath + path + "\\" + classinfo.NameInfo.Name.Replace('<', '_').Replace('>', '_') + ".cs";
                if (!File.Exists(file))
                    File.Create(file).Close();
                entitiesbuilder = new FileCompiler(file);
                output[0] = file;
            }

            if (buildserializers)
            {
                string path = classinfo.NameInfo.Namespace + "\\Serializers";
                if (!Directory.Exists(serializersOutput + path))
                    Directory.CreateDirectory(serializersOutput + path);
                // Serializers are written under serializersOutput rather than the model root, with
                // "Serializer" appended to the file name.
                string file = serializersOutput + path + "\\" + classinfo.NameInfo.Name.Replace('<', '_').Replace('>', '_') + "Serializer.cs";
                if (!File.Exists(file))
                    File.Create(file).Close();
                serializersbuilder = new FileCompiler(file);
                output[2] = file;
            }

            var builder = new ComplexTypeClassWriter(entitiesbuilder,interfacesbuilder,serializersbuilder,classinfo);

            // Build runs only after all requested files exist, because each FileCompiler is bound
            // to its path beforehand.
            builder.Build();

            return output;
        }
    }
}
