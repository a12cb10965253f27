using Xtee.Core;
using System.Collections.Generic;
using Xtee.Core.Global;
using Xtee.Core.Messaging;

namespace XteeGen.XteeGenConfiguraton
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
