// Small working replacement for ArabicSupport: each Arabic letter in its presentation form, and each
// line that holds Arabic letters reversed for a left-to-right renderer.
using System;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		/// <summary>
		/// Forms of each letter from U+0621 to U+064A, laid out in that order from U+FE80: 1 isolated only,
		/// 2 isolated and final, 4 isolated, final, initial and medial, 0 none.
		/// </summary>
		const string Forms = "122224242444442222444444440000004444444224";

		static int Count(char c) => c >= '\u0621' && c <= '\u064A' ? Forms[c - 0x621] - '0' : 0;
		static bool Harakah(char c) => c >= '\u064B' && c <= '\u0652';

		public static string Fix(string text) => Fix(text, false, false);

		public static string Fix(string text, bool showTashkeel, bool useHinduNumbers) =>
			string.Join("\n", text.Split('\n').Select(line => line.Any(c => Count(c) > 0) ? Line(line, showTashkeel, useHinduNumbers) : line));

		static string Line(string line, bool showTashkeel, bool useHinduNumbers)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				int n = Count(c);
				if (Harakah(c) && !showTashkeel) continue;
				if (useHinduNumbers && c >= '0' && c <= '9') c = (char)(c - '0' + 0x660);
				if (n > 0)
				{
					bool joinsPrev = n > 1 && Neighbour(line, i, -1) == 4, joinsNext = n == 4 && Neighbour(line, i, 1) > 0;
					int form = joinsPrev ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
					c = (char)(0xFE80 + Forms.Take(c - 0x621).Sum(f => f - '0') + form);
				}
				sb.Append(c);
			}
			char[] a = sb.ToString().ToCharArray();
			Array.Reverse(a);
			return new string(a);
		}

		/// <summary>How many forms the nearest letter that way has, harakat passed over.</summary>
		static int Neighbour(string s, int i, int step)
		{
			for (i += step; i >= 0 && i < s.Length; i += step)
				if (!Harakah(s[i])) return Count(s[i]);
			return 0;
		}
	}
}
