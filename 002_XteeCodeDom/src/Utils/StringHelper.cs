/*
 * Turns arbitrary names into PascalCase identifiers. It first drops underscores and spaces and
 * capitalises the letter that follows them, then capitalises the first character, adding an N
 * prefix if it is a digit, and finally strips every character outside a fixed letter and digit
 * set. Results are memoised in a static dictionary keyed by the untrimmed input.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Xtee.CodeDom.Utils
{
	public class StringHelper
	{
        /// <summary>
        /// The cache is public, static and shared by all callers. It is keyed by the exact original
        /// string, so " a" and "a" are stored separately.
        /// </summary>
        public static Dictionary<String, String> values = new Dictionary<string, string>();
		
		public static string GetPascalCasing(string name)
		{
			if(String.IsNullOrEmpty(name))
				return name;

            if (values.ContainsKey(name))
                return values[name];
			

            String original = name;
			
            //Trim it
			name = name.Trim();

            // _ -> Del -> All to Uppercase
            name = CharToUpperAfterSymbol(name, '_');

            // Space -> Del -> All to Uppercase
            name = CharToUpperAfterSymbol(name, ' ');

			//if start with number add n before
            name = AddFirstLetterCharIfStartsWithNumber(name);

            //If special sign than replace it with nothing
            name = RemoveSpecialCharacters(name);
			
            //save to hashtable for faster computing
            values.Add(original, name);

			return name;
		}

        private static String RemoveSpecialCharacters(string name)
        {
            // Runs last, so removed characters never trigger capitalisation: "foo-bar" becomes
            // "Foo-bar" and then "Foobar".
            MatchCollection matches = Regex.Matches(name, "[a-zA-Z0-9äÄöÖüÜÕõ]");
            System.Text.StringBuilder sb = new System.Text.StringBuilder(matches.Count);
            foreach (Match m in matches)
            {
                sb.Append(m.Value);
            }

            return sb.ToString();
        }

        private static String AddFirstLetterCharIfStartsWithNumber(string name)
        {
            string firstLetter = name.Substring(0, 1).ToUpper();
			
            // Only the first character is tested; a leading digit is kept and gets an "N" in front
            // of it.
            if(char.IsNumber(firstLetter, 0))
            {
                firstLetter = "N" + firstLetter;
            }

            name = name.Remove(0, 1);
            name = name.Insert(0, firstLetter);
            return name;
        }

        private static String CharToUpperAfterSymbol(string value, char symbol)
        {
            // Each pass removes the first symbol together with the character after it, then
            // reinserts that character in upper case. For "a_b", the symbol sits at index 1, so
            // "b" becomes "B" and the result is "aB". A symbol at the very end is simply deleted,
            // so "abc_" becomes "abc".
            while (value.IndexOf(symbol) != -1)
            {
                if (value.IndexOf(symbol) > -1 && value.IndexOf(symbol) + 1 < value.Length)
                {
                    int pos = value.IndexOf(symbol) + 1;
                    string sub = value.Substring(pos, 1);
                    sub = sub.ToUpper();

                    value = value.Remove(pos - 1, 2);
                    value = value.Insert(pos - 1, sub);
                }
                else
                {
                    value = value.Remove(value.IndexOf(symbol), 1);
                }
            }

            return value;
        }
        
	}
}
