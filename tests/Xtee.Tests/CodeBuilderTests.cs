/*
 * Checks the code-generation helpers in three ways: compiling a CodeDom unit to a DLL, looking up
 * wrapper types for XSD and SOAP-encoding type names, and turning schema namespaces into code
 * namespaces. Unit puts a single member into a class Greeter inside namespace Generated and adds
 * that namespace to the builder's CompileUnit. The compile test can then load Generated.Greeter
 * back from the bytes that Build wrote.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Reflection;
using Xtee.CodeDom;
using Xtee.Core.Schema;
using Xunit;

namespace Xtee.Tests
{
    public class CodeBuilderTests
    {
        /// <summary>
        /// Each call creates a new builder, so the good compile and the broken compile each get
        /// their own unit and output path.
        /// </summary>
        static AssemblyBuilder Unit(string path, CodeTypeMember member)
        {
            var builder = new AssemblyBuilder(path);
            var type = new CodeTypeDeclaration("Greeter") { IsClass = true };
            type.Members.Add(member);
            var ns = new CodeNamespace("Generated");
            ns.Types.Add(type);
            builder.CompileUnit.Namespaces.Add(ns);
            return builder;
        }

        [Fact]
        public void AssemblyBuilderCompilesAUnitToADllAndThrowsOnCompilerErrors()
        {
            // A unique temporary folder keeps runs apart, and the finally block deletes it along
            // with every DLL written into it.
            var dir = Path.Combine(Path.GetTempPath(), "xtee-asm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var hello = new CodeMemberMethod { Name = "Hello", Attributes = MemberAttributes.Public | MemberAttributes.Static, ReturnType = new CodeTypeReference(typeof(string)) };
                hello.Statements.Add(new CodeMethodReturnStatement(new CodePrimitiveExpression("hi")));
                var path = Path.Combine(dir, "Greeter.dll");
                Assert.True(Unit(path, hello).Build());
                // Loading from a byte array instead of the path leaves the file unlocked, so the
                // folder can still be deleted in finally.
                var type = Assembly.Load(File.ReadAllBytes(path)).GetType("Generated.Greeter");
                Assert.Equal("hi", type.GetMethod("Hello").Invoke(null, null));

                // The snippet returns a string from an int method, which the C# compiler rejects
                // with CS0029. Build must raise CodeBuilderCompileException carrying that code
                // rather than return false.
                var broken = new CodeSnippetTypeMember("public int Broken() { return \"x\"; }");
                var error = Assert.Throws<CodeBuilderCompileException>(() => Unit(Path.Combine(dir, "Broken.dll"), broken).Build());
                Assert.Contains("CS0029", error.Message);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TypeMappingsMapXsdAndSoapEncNamesToTheirWrappers()
        {
            Assert.Equal(typeof(XsdInt), TypeMappings.GetXsdType("int", "http://www.w3.org/2001/XMLSchema"));
            Assert.Equal(typeof(SOAPBase64), TypeMappings.GetXsdType(new System.Xml.XmlQualifiedName("base64", "http://schemas.xmlsoap.org/soap/encoding/")));
            Assert.Equal(typeof(XsdString), TypeMappings.GetXsdType("string", "http://schemas.xmlsoap.org/soap/encoding/"));
            // A known local name in an unrelated namespace gives null. GetRuntimeType also gives
            // null for a type that is not one of the wrappers.
            Assert.Null(TypeMappings.GetXsdType("int", "http://example.com/other"));
            Assert.Equal(typeof(DateTime), TypeMappings.GetRuntimeType(typeof(XsdDate)));
            Assert.Null(TypeMappings.GetRuntimeType(typeof(string)));
        }

        [Fact]
        public void SchemaNamespacesBecomeCodeNamespacesAndNoNamespaceAnEmptyOne()
        {
            // Worked example: the host labels persons, x-road and eu become Persons, Xroad (hyphen
            // dropped) and Eu, and the path segment producer becomes Producer. A name without a
            // namespace gives an empty string.
            Assert.Equal("Persons.Xroad.Eu.Producer", Xtee.Core.Utils.StringUtils.ToCodeNamespace(new System.Xml.XmlQualifiedName("person", "http://persons.x-road.eu/producer")));
            Assert.Equal("", Xtee.Core.Utils.StringUtils.ToCodeNamespace(new System.Xml.XmlQualifiedName("person")));
        }
    }
}
