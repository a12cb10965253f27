using Xtee.Gen.XteeGen.XteeGenConfiguraton.Interfaces;

namespace Xtee.Gen.XteeGen.XteeGenConfiguraton.Entities
{
    /// <summary>
    /// One generation job: the WSDL, the adapter name and the folders the code goes to.
    /// </summary>
    public class XteeGenConfiguraton : IXteeGenConfiguraton
    {
        public string Name { get; set; }
        public string WsdlPath { get; set; }
        public string ModelOutputFolder { get; set; }
        public string ImplOutputFolder { get; set; }
        public bool GenerateOperationsNamely { get; set; }
    }
}
