using Xtee.Core;

namespace Xtee.Gen.XteeGen.XteeGenConfiguraton.Interfaces
{
	/// <summary>
	/// IXteeGenConfiguraton interface defines the structure of the type XteeGenConfiguraton
	/// </summary>
	public interface IXteeGenConfiguraton 
	{
		/// <summary>
		/// Each string property must be non-null before writing, or the serializer throws.
		/// </summary>
		string Name {get;set;}

		string WsdlPath {get;set;}

		string ModelOutputFolder {get;set;}

		string ImplOutputFolder {get;set;}

		bool GenerateOperationsNamely {get;set;}
	}
}
