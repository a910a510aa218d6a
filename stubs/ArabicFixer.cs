// Stand-in for the ArabicSupport library (ArabicSupport.ArabicFixer): a small working replacement
// that gives each Arabic letter its contextual presentation form (isolated, final, initial, medial,
// and the lam-alef ligatures) and orders the line for right-to-left display.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Letters U+0621..U+064A with the code of their isolated form and how many forms follow it:
		// 1 joins neither side, 2 joins only the letter before it, 4 joins both sides.
		static readonly Dictionary<char, (int isolated, int forms)> letters = new Dictionary<char, (int, int)> ();
		static readonly Dictionary<char, int> lamAlef = new Dictionary<char, int> {
			{ '\u0622', 0xFEF5 }, { '\u0623', 0xFEF7 }, { '\u0625', 0xFEF9 }, { '\u0627', 0xFEFB }
		};

		static ArabicFixer ()
		{
			int[] forms = { 1, 2, 2, 2, 2, 4, 2, 4, 2, 4, 4, 4, 4, 4, 2, 2, 2, 2, 4, 4, 4, 4, 4, 4, 4, 4 };
			int code = 0xFE80;
			for (int i = 0; i < forms.Length; i++) {
				letters[(char)(0x0621 + i)] = (code, forms[i]);
				code += forms[i] == 1 ? 1 : forms[i];
			}
			int[] laterForms = { 4, 4, 4, 4, 4, 4, 4, 2, 2, 4 };
			code = 0xFED1;
			for (int i = 0; i < laterForms.Length; i++) {
				letters[(char)(0x0641 + i)] = (code, laterForms[i]);
				code += laterForms[i];
			}
		}

		public static string Fix (string text) => string.Join ("\n", text.Split ('\n').Select (FixLine));

		static string FixLine (string line)
		{
			var shaped = new StringBuilder ();
			for (int i = 0; i < line.Length; i++) {
				char c = line[i];
				if (!letters.TryGetValue (c, out var letter)) {
					shaped.Append (c);
					continue;
				}
				bool joinsBefore = i > 0 && letters.TryGetValue (line[i - 1], out var previous) && previous.forms == 4;
				char next = i + 1 < line.Length ? line[i + 1] : '\0';
				if (c == '\u0644' && lamAlef.TryGetValue (next, out var ligature)) {
					shaped.Append ((char)(ligature + (joinsBefore ? 1 : 0)));
					i++;
					continue;
				}
				bool joinsAfter = letter.forms == 4 && letters.ContainsKey (next);
				int form = joinsBefore && letter.forms > 1 ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
				shaped.Append ((char)(letter.isolated + form));
			}
			var reversed = shaped.ToString ().ToCharArray ();
			Array.Reverse (reversed);
			// Runs of Latin letters and digits keep their left-to-right order.
			var result = new StringBuilder ();
			for (int k = 0; k < reversed.Length;) {
				int start = k;
				while (k < reversed.Length && reversed[k] < 0x0590 && char.IsLetterOrDigit (reversed[k])) {
					k++;
				}
				if (k > start) {
					result.Append (reversed.Skip (start).Take (k - start).Reverse ().ToArray ());
				} else {
					result.Append (reversed[k++]);
				}
			}
			return result.ToString ();
		}
	}
}
