/*
 * Static string utilities with no shared state: Base64 round-tripping through UTF-8, edit
 * distance, null-tolerant substring search, a script-mixing check and whitespace removal.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AlbeLix.Helper
{
	public static class StringHelper
	{
		#region Public methods

		public static string Base64Encode(string plainText)
		{
			if (string.IsNullOrWhiteSpace(plainText))
				return plainText;

			var encoding = Encoding.UTF8.GetBytes(plainText);

			return Convert.ToBase64String(encoding);
		}

		public static string Base64Decode(string base64EncodedData)
		{
			if (string.IsNullOrWhiteSpace(base64EncodedData))
				return base64EncodedData;

			var decodedData = Convert.FromBase64String(base64EncodedData);

			return Encoding.UTF8.GetString(decodedData);
		}

		/// <summary>
		/// Dynamic-programming edit distance, where d[i,j] holds the cost of turning the first i
		/// chars of s into the first j chars of t. For example, kitten and sitting give 3. Null
		/// arguments throw.
		/// </summary>
		public static int ComputeLevenshteinDistance(string s, string t)
		{
			var n = s.Length; //length of s
			var m = t.Length; //length of t
			var d = new int[n + 1, m + 1]; // matrix

			// Step 1
			if (n == 0)
			{
				return m;
			}

			if (m == 0)
			{
				return n;
			}

			// Step 2
			for (int i = 0; i <= n; d[i, 0] = i++)
			{
			}

			for (int j = 0; j <= m; d[0, j] = j++)
			{
			}

			// Step 3
			for (int i = 1; i <= n; i++)
			{
				//Step 4
				for (int j = 1; j <= m; j++)
				{
					// Step 5
					var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

					// Step 6
					d[i, j] = Math.Min(
						Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
						d[i - 1, j - 1] + cost);
				}
			}

			// Step 7
			return d[n, m];
		}

		public static bool Contains(this string source, string toCheck, StringComparison comp)
		{
			return source != null && toCheck != null && source.IndexOf(toCheck, comp) >= 0;
		}

		public static bool DoesStringContainMixedChars(string stringToCheck)
		{
			if (string.IsNullOrWhiteSpace(stringToCheck))
			{
				return false;
			}

			// Only matches a Cyrillic or Greek run directly followed by a Basic Latin run, so
			// Latin followed by Cyrillic alone is false. Basic Latin includes the space and
			// digits, so a Cyrillic word followed by " 1" also matches.
			return Regex.IsMatch(stringToCheck, @"\p{IsCyrillic}+\p{IsBasicLatin}+") ||
				   Regex.IsMatch(stringToCheck, @"\p{IsGreek}+\p{IsBasicLatin}+");
		}

		public static string RemoveWhiteSpaces(string value)
		{
			return new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray());
		}

		#endregion
	}
}
