using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Xtee.Core.Utils
{
	///<summary>
	///Utility class that provides asserts.
	///</summary>
	public sealed class AssertUtils
	{
		/// <summary>
		/// The whole string has the form name.name.version, each part present.
		/// </summary>
		public const string SERVICECODE_PATTERN = @"^[A-Za-z_]+\.[A-Za-z_0-9]+\.[A-Za-z0-9]+$";

		/// <summary>
		/// Throws ArgumentException when the code is not in the form
		/// database.servicename.version; a null argument makes Regex.IsMatch throw
		/// ArgumentNullException.
		/// </summary>
		public static void IsServiceCodeValid(string servicecode)
		{
			if (!Regex.IsMatch(servicecode, SERVICECODE_PATTERN)) {
				throw new ArgumentException("Teenuse nimi pole sobilik, peaks olema kujul andmekogu.teenusenimi.versioon", "servicecode");
			}
		}

		///<summary>
		///Asserts that argument is not null.
		///</summary>
		///<param name="argument">Argument value</param>
		///<param name="name">Name of the arguemtn</param>
		///<returns>Provided argument if the provided argument is not null.</returns>
		///<exception cref="ArgumentNullException">Throws exception if the provided argument is null</exception>
		public static object ArgumentNotNull(object argument, string name)
		{
			if (argument == null)
			{
				throw new ArgumentNullException(name, string.Format(CultureInfo.InvariantCulture, "Argument '{0}' cannot be null.", name));
			}

			return argument;
		}
	}
}
