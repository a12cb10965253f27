/*
 * Builds and compiles one XmlSchemaSet from schemas added by the caller, the resolver's WSDL type
 * schemas, and schema files embedded in the assembly. Compile must come last: it adds the
 * resolver's schemas and the embedded schemas, then compiles. Any validation error, while reading
 * an embedded schema or while compiling, is thrown as an XmlSchemaException; warnings are only
 * logged and printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using log4net;
using System.Reflection;
using System.Xml;
using System.Web.Services.Description;
using System.IO;

namespace Xtee.Core
{
  public class SchemaSetCompiler
  {
    private static readonly ILog log = LogManager.GetLogger(typeof(SchemaSetCompiler));
    private readonly Assembly _assembly;
    private SchemaObjectResolver resolver;
    private readonly XmlSchemaSet schemaSet;
    /// <summary>
    /// Uses the resolver's own schema set, so compiling fills that set.
    /// </summary>
    public SchemaSetCompiler(SchemaObjectResolver resolver) : this(resolver.SchemaSet)
    {
      this.resolver = resolver;
    }
    /// <summary>
    /// Without a resolver, Compile adds only the bundled schemas to what was added through Add.
    /// </summary>
    public SchemaSetCompiler(XmlSchemaSet schemaSet)
    {
      this.schemaSet = schemaSet;
      _assembly = typeof(Schema.XsdByte).Assembly;
      schemaSet.ValidationEventHandler += WsdlSchemaSet_ValidationEventHandler;
    }
    private void WsdlSchemaSet_ValidationEventHandler(object sender, ValidationEventArgs e)
    {
      if (e.Severity == XmlSeverityType.Warning)
      {
        log.Warn(e.Message);
        Console.WriteLine("Warning:" + e.Message);
      }
      else if (e.Severity == XmlSeverityType.Error)
      {
        log.Error(e.Message);
        Console.WriteLine("Error : " + e.Message);
        // Throwing here stops XmlSchemaSet.Compile or XmlSchema.Read at the first error.
        throw new XmlSchemaException(e.Exception.SourceUri + " " + e.Message, e.Exception);
      }
    }
    SchemaSetCompiler Add(XmlSchema schema)
    {
      return Add(new[] { schema });
    }
    /// <summary>
    /// Returns this, so calls can be chained before Compile.
    /// </summary>
    public SchemaSetCompiler Add(IEnumerable<XmlSchema> schemas)
    {
      schemas.ToList().ForEach(x => { schemaSet.Add(x);});
      return this;
    }
    public virtual XmlSchemaSet Compile()
    {
      if (resolver != null) Add(resolver.AllWsdlTypesSchemas());
      foreach (var name in LocalXsdSchemaNames) { AddLocalSchemas(name); }
      schemaSet.Compile();
      return schemaSet;
    }
    protected IEnumerable<string> LocalXsdSchemaNames
    {
      get
      {
        yield return "soap.xsd";
        yield return "soapenc.xsd";
        yield return "wsdl.xsd";
        yield return "xlink.xsd";
        yield return "xml.xsd";
        yield return "xsd.xsd";
        yield return "xtee.xsd";
        yield return "xrd.xsd";
        yield return "identifiers.xsd";
        yield return "swaref.xsd";
      }
    }
    private void AddLocalSchemas(string name)
    {
      // The resource name is the namespace of XsdByte, a dot, then the file name; e.g. N.soap.xsd
      // for namespace N.
      var stream = _assembly.GetManifestResourceStream(string.Format("{1}.{0}", name, typeof(Schema.XsdByte).Namespace));
      using (stream)
      using (var reader = XmlReader.Create(stream))
      {
        XmlSchema schema = XmlSchema.Read(reader, WsdlSchemaSet_ValidationEventHandler);
        // A schema whose target namespace is already in the set, for example one from the WSDL, is
        // left out, and the existing one is kept.
        if (!schemaSet.Contains(schema.TargetNamespace))
        {
          schemaSet.Add(schema);
        }
      }
    }
  }
}
