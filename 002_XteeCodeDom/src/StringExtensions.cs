/*
 * Turns arbitrary names into Pascal-case identifiers. It trims the name, uppercases the character
 * after each underscore or space and drops the separator, and puts N in front of a leading digit.
 * It then keeps only ASCII letters, digits and a few accented letters. Results are cached per
 * original input in a shared concurrent dictionary.
 */
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;

namespace Xtee.CodeDom
{
    public static class StringExtensions
    {
        public static ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static string Pascalize(this string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // A cache hit returns the result stored under the original, untrimmed input.
            if (values.ContainsKey(value)) return values[value];
            string old = value;

            value = value.Trim();

            // Example: "first_name id" becomes "firstName id" here, then "firstNameId" after the
            // space pass, and finally "FirstNameId" once the first letter is uppercased.
            value = CharToUpperAfterSymbol(value, '_');

            value = CharToUpperAfterSymbol(value, ' ');

            // 387 - Numbrile vastav tähemärk tuleb muuta suureks ja lisada nimetuse alguse tähemärgiks
            value = AddFirstLetterCharIfStartsWithNumber(value);

            // 384 - Trimmita jäänud tühikute eemaldamine ja muude mittelubatud märkide eemaldamin
            value = RemoveSpecialCharacters(value);

            values.TryAdd(old, value);

            return value;
        }

        private static string RemoveSpecialCharacters(string name)
        {
            MatchCollection matchCollection = Regex.Matches(name, "[a-zA-Z0-9äÄöÖüÜÕõ]");
            var buffer = new StringBuilder(matchCollection.Count);
            foreach (Match match in matchCollection)
            {
                buffer.Append(match.Value);
            }
            return buffer.ToString();
        }

        private static string AddFirstLetterCharIfStartsWithNumber(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;

            string firstChar = name.Substring(0, 1).ToUpper();

            if (char.IsNumber(firstChar, 0))
            {
                // Example: "2nd" becomes "N2nd". The first character is uppercased whether or not
                // it is a digit.
                firstChar = "N" + firstChar;
            }

            name = name.Remove(0, 1);
            name = name.Insert(0, firstChar);

            return name;
        }

        private static string CharToUpperAfterSymbol(string value, char symbol)
        {
            while (value.IndexOf(symbol) != -1)
            {
                if (value.IndexOf(symbol) > -1 && value.IndexOf(symbol) + 1 < value.Length)
                {
                    int nameStartingPlace = value.IndexOf(symbol) + 1;
                    string firstCharAfterSpace = value.Substring(nameStartingPlace, 1);
                    firstCharAfterSpace = firstCharAfterSpace.ToUpper();

                    // Replaces the symbol and the character after it with that character in upper
                    // case. A trailing symbol with nothing after it is simply deleted, and the
                    // loop ends once no symbol remains.
                    value = value.Remove(nameStartingPlace - 1, 2);
                    value = value.Insert(nameStartingPlace - 1, firstCharAfterSpace);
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
