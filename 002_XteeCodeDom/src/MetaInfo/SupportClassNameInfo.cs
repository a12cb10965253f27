/*
 * Names a support class for one port and adapter. The namespace is Xtee.XteeAdapter or
 * Xtee.XteeClient followed by the pascalized adapter name. The file folder comes from the port's
 * target namespace instead. The fluent methods change this instance and return it, so calls can be
 * chained after construction.
 */
using System.Xml;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Services.Description;
using Xtee.Core.Utils;

namespace Xtee.CodeDom.MetaInfo
{
    public class SupportClassNameInfo : ClassNameInfo
    {
        private readonly Port _port;
        private string _adapterName;

        public string SubSystemCode { get { return _adapterName.Pascalize(); } }

        public string TargetNamespace
        {
            get
            {
                return new XmlQualifiedName(string.Empty, _port.TargetNamespace.Namespace).ToCodeNamespace();
            }
        }

        public SupportClassNameInfo(Port port, string adapterName, string name) 
            : base (name, string.Empty, port.Resolver)
        {
            _port = port;
            _adapterName = adapterName;

            // Adapter side by default; SupportsClientSide switches to the client namespace
            // afterwards.
            Namespace = ResolveClassNamespace(false);
           
        }

        private string ResolveClassNamespace(bool supportsClientSide)
        {
            // For example, adapter name payments on the client side gives Xtee.XteeClient.
            // followed by the pascalized payments.
            return string.Format("Xtee.Xtee{0}.{1}", supportsClientSide ? "Client" : "Adapter", SubSystemCode);
        }

        public SupportClassNameInfo PrependAdapterNameToName()
        {
            // Not idempotent: each call prefixes the adapter code again.
            Name = SubSystemCode + Name;
            return this;
        }

        public SupportClassNameInfo SupportsClientSide()
        {
            Namespace = ResolveClassNamespace(true);
            return this;
        }

        public override string GetNamespaceFolder()
        {
            // The folder follows the port's target namespace, not the Xtee namespace set on the
            // class.
            return TargetNamespace;
        }
    }
}
