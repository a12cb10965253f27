using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Xtee.CodeDom;
using Xunit;

namespace Xtee.Tests
{
    public class GeneratorTests
    {
        static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        /// <summary>
        /// Runs WsdlGen into a fresh folder and compiles every file it wrote against Xtee.Core;
        /// returns the folder.
        /// </summary>
        static string GenerateAndCompile(string wsdl, string name)
        {
            var root = Path.Combine(Path.GetTempPath(), "xtee-gen-" + Guid.NewGuid().ToString("N"));
            new WsdlGen(Path.Combine(root, "impl"), Path.Combine(root, "model"), Data(wsdl), name, new ServiceInfo()).Generate();
            var parameters = new CompilerParameters { OutputAssembly = Path.Combine(root, name + ".dll") };
            parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Xml.dll", typeof(Xtee.Core.MultipartFile).Assembly.Location });
            var files = Directory.GetFiles(root, "*.cs", SearchOption.AllDirectories);
            var results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, files);
            Assert.True(!results.Errors.HasErrors, CodeBuilderCompileException.ConvertToString(results.Errors));
            return root;
        }

        static string Text(string root, string file)
        {
            return File.ReadAllText(Directory.GetFiles(root, file, SearchOption.AllDirectories).Single());
        }

        [Fact]
        public void TheExampleWsdlGivesEveryKindOfFileAndTheyCompile()
        {
            var root = GenerateAndCompile("persons.wsdl", "Persons");
            try
            {
                var names = Directory.GetFiles(root, "*.cs", SearchOption.AllDirectories).Select(x => x.Substring(root.Length + 1).Replace('\\', '/')).ToList();
                foreach (var expected in new[] { "Entities/Person.cs", "Entities/Employee.cs", "SimpleTypes/PersonalCode.cs", "Serializers/PersonSerializer.cs",
                    "Messages/FindPersonsResponse.cs", "Messages/Serializers/UploadDocumentSerializer.cs", "Headers/GetPersonInputHeader.cs",
                    "Headers/Serializers/GetPersonInputHeaderSerializer.cs", "PersonsXteeQuery.cs", "PersonsXteeService.cs", "XteeOperationMetainfoList.cs" })
                    Assert.Contains(names, x => x.EndsWith("/" + expected));

                // Unset ServiceInfo parts stay null; the identifiers namespace is declared on the
                // request envelope.
                var query = Text(root, "PersonsXteeQuery.cs");
                Assert.Contains("ObjectType = null", query);
                Assert.Contains("\"http://x-road.eu/xsd/identifiers\"", query);
                // The derived type's attribute is written by its own serializer only.
                Assert.Contains("\"employeeNo\"", Text(root, "EmployeeSerializer.cs"));
                Assert.DoesNotContain("employeeNo", Text(root, "PersonSerializer.cs"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void SchemaCornersGiveCodeThatCompiles()
        {
            // Two xrd:title of one enumeration value, quotes in values and patterns, decimal and
            // date enumerations, a union with xs:int, items with minOccurs 2, an xs:all type with
            // an attribute, a base type with an attribute in another namespace, an array of MTOM
            // attachments, an element named class, a header without the service part,
            // simple-content types with attributes on xs:decimal and on a simple type, negative
            // bounds, a union of inline types only, quotes and backslashes in fixed and default
            // attribute values and two references with other occurrences to one element.
            var root = GenerateAndCompile("generator-corners.wsdl", "Corners");
            try
            {
                var query = Text(root, "CornersXteeQuery.cs");
                Assert.Contains("Service.ServiceCode = \"doIt\"", query);
                Assert.Contains("(@class,", query);
                Assert.Contains("public const decimal N15 = 1.5m;", Text(root, "Rate.cs"));
                // The simple-content type keeps its attribute beside the text value.
                var amount = Text(root, "AmountSerializer.cs");
                Assert.Contains("\"currency\"", amount);
                Assert.Contains("Writer.WriteString(", amount);
                Assert.Contains("public virtual string Note", Text(root, "NoteOptional.cs"));
                // A null wrapper of a string converts to a null string, as a null string converts
                // to a null wrapper.
                var color = System.Reflection.Assembly.LoadFrom(Path.Combine(root, "Corners.dll")).GetType("Corners.Xroad.Eu.Producer.Color");
                Assert.Null(color.GetMethods().Single(x => x.Name == "op_Implicit" && x.ReturnType == typeof(string)).Invoke(null, new object[] { null }));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
