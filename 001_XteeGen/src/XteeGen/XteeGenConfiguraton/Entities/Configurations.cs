using System.Collections.Generic;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Interfaces;

namespace Xtee.Gen.XteeGen.XteeGenConfiguraton.Entities
{
    /// <summary>
    /// The root of an XteeGen configuration file: one item per WSDL to generate from.
    /// </summary>
    public class Configurations : IConfigurations
    {
        public List<IXteeGenConfiguraton> Item { get; set; }
    }
}
