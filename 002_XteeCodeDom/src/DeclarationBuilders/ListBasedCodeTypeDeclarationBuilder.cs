/*
 * Turns each operation of a service description into one CodeDOM object. BuildCodeObjects walks
 * the port's operations in order. For each one it converts the input, output and both headers to
 * class info and hands them to the subclass's BuildCodeObject.
 */
using System.CodeDom;
using System.Collections.Generic;
using Xtee.CodeDom.MetaInfo;
using Xtee.Core.Services.Description;

namespace Xtee.CodeDom.DeclarationBuilders
{
    public abstract class ListBasedCodeTypeDeclarationBuilder : CodeTypeDeclarationBuilder
    {
        protected readonly Description description;

        protected ListBasedCodeTypeDeclarationBuilder(Description description)
        {
            this.description = description;
        }

        public List<T> BuildCodeObjects<T>() where T : CodeObject
        {
            var list = new List<T>();
            foreach (var op in description.Port.Operations)
            {
                var input = op.Input.ToClassInfo();
                var output = op.Output.ToClassInfo();

                var inputHeader = op.InputHeader.ToClassInfo();
                var outputHeader = op.OutputHeader.ToClassInfo();

                var codeObject = BuildCodeObject(op.Name
                                           , input
                                           , inputHeader
                                           , output
                                           , outputHeader);

                // The double cast lets a caller ask for any T, but T must match what
                // BuildCodeObject returns, or this throws InvalidCastException on the first
                // operation.
                list.Add((T)(object)codeObject);                                           
            }

            return list;
        }

        /// <summary>
        /// Called once per operation; each result goes into the list in operation order.
        /// </summary>
        public abstract CodeObject BuildCodeObject(string operationName
            , SchemaObjectClassInfo input
            , SchemaObjectClassInfo inputHeader
            , SchemaObjectClassInfo output
            , SchemaObjectClassInfo outputHeader);
    }
}
