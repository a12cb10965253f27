using Xtee.Core;
using System.Collections.Generic;

namespace Xtee.Gen.XteeGen.XteeGenConfiguraton.Interfaces
{
	/// <summary>
	/// IConfigurations interface defines the structure of the type Configurations
	/// </summary>
	public interface IConfigurations 
	{
		/// <summary>
		/// Holds the list of configuration entries, each stored as an IXteeGenConfiguraton.
		/// </summary>
		List<IXteeGenConfiguraton> Item {get;set;}
	}
}
