using System.Xml;
using System.Security.Cryptography;
using System;

namespace Xtee.Core.Utils {
	/// <summary>
    /// Utility class providing hepful string methods.
	/// </summary>
	public static class StringUtils {

	    /// <summary>
        /// Converts type's namespace to valid namespace for generated code.
	    /// </summary>
	    /// <param name="qname">Qualified name of the type</param>
	    /// <returns>Valid namespace</returns>
	    public static string ToCodeNamespace(this XmlQualifiedName qname) {
			if (qname.IsEmpty || qname.Namespace.Length == 0)
				return String.Empty;
			return ToCodeNamespace(qname.Namespace);
	    }

		/// <summary>
        /// Converts type's namespace to valid namespace for generated code.
		/// </summary>
		/// <param name="schemaNamespace">Type schema namespace</param>
		/// <returns>Valid namespace</returns>
         public static string ToCodeNamespace(string schemaNamespace)
        {
            string codeNamespace = schemaNamespace.Replace("http://", "").Replace("https://", "");

            if (codeNamespace.EndsWith(".xsd"))
                codeNamespace = codeNamespace.Remove(codeNamespace.Length - 4, 4);

            // Spaces and underscores are dropped and the next character uppercased; slashes and
            // dots are kept and only the next character uppercased.
            codeNamespace = ToUpperCaseAfterSymbol(codeNamespace, " ", true);
            codeNamespace = ToUpperCaseAfterSymbol(codeNamespace, "_", true);
            codeNamespace = ToUpperCaseAfterSymbol(codeNamespace, "/", false);
            codeNamespace = ToUpperCaseAfterSymbol(codeNamespace, ".", false);

		    string firstLetter = codeNamespace.Substring(0, 1).ToUpper();

            codeNamespace = codeNamespace.Remove(0, 1);
            codeNamespace = codeNamespace.Insert(0, firstLetter);
            // Slashes become dots, so path segments turn into namespace parts; a trailing slash
            // leaves a trailing dot, trimmed next.
            codeNamespace = codeNamespace.Replace("/", ".").Replace(":", "").Replace(";", "").Replace("-", "");
			codeNamespace = codeNamespace.TrimEnd('.');

		    return codeNamespace;
        }

		private static string ToUpperCaseAfterSymbol(string name, string symbol, bool removeSymbol)
		{
			int indexOfSymbol = 0;

			do
			{
				// Search starts at indexOfSymbol + 1, so a symbol at position 0 is never handled.
				indexOfSymbol = name.IndexOf(symbol, indexOfSymbol + 1, StringComparison.Ordinal);

				if (indexOfSymbol == -1) return name;

				if (indexOfSymbol > -1 && indexOfSymbol + 1 < name.Length)
				{
					int index = indexOfSymbol + 1;
					string upperSymbol = name.Substring(index, 1);
					upperSymbol = upperSymbol.ToUpper();

                    // The symbol before a digit is always removed, whatever removeSymbol says.
                    if (char.IsDigit(upperSymbol[0]))
					{
						name = name.Remove(index - 1, 2);
						name = name.Insert(index - 1, upperSymbol);
					}
					else if (removeSymbol)
					{
						name = name.Remove(index - 1, 2);
						name = name.Insert(index - 1, upperSymbol);
					}
					else
					{
						name = name.Remove(index, 1);
						name = name.Insert(index, upperSymbol);
					}
				}

			} while (indexOfSymbol <= name.Length );

			return name;
		}

	    /// <summary>
		/// Converts first letter of the text to lowercase.
		/// </summary>
		/// <param name="text">Text that will be converted.</param>
		/// <returns>Converted text</returns>
		public static string LowerFirstCharacter(this string text)
		{
			// Null and empty input both give an empty string.
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			else
			{
				char[] characters = text.ToCharArray();
				characters[0] = char.ToLower(characters[0]);
				return new System.String(characters);
			}
		}

	    /// <summary>
	    /// Genereering pseudo random string 
	    /// </summary>
	    /// <returns>Generated string</returns>
	    public static string GenerateNonce()
	    {
            // 32 random bytes encode to exactly 44 Base64 characters, including one '=' of
            // padding.
            byte[] binaryNonce = new byte[32];
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            // GetNonZeroBytes leaves out zero bytes, so each byte has 255 possible values, not
            // 256.
            rng.GetNonZeroBytes(binaryNonce);
            char[] base64Nonce = new char[44];
	        Convert.ToBase64CharArray(binaryNonce, 0, 32, base64Nonce, 0);
	        return new string(base64Nonce);
	    }
	}
}
