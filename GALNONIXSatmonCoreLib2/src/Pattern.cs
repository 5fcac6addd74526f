/*
 * Builds anchored regular-expression text from either a literal or a simple wildcard, keeping only
 * the pattern string in Regex.
 */
using System.Text.RegularExpressions;

namespace GALNONIX.Satmon.CoreLib2 {
	public class Pattern {
		public readonly string Regex;

		private Pattern(string regex) {
			Regex = regex;
		}

		public static Pattern Literal(string parameter) {
			return new Pattern(LiteralToRegex(parameter));
		}
		public static Pattern Wildcard(string pattern) {
			return new Pattern(WildcardToRegex(pattern));
		}

		/// <summary>
		/// Escaping makes every character match itself, e.g. "a.b" becomes "^a\.b$".
		/// </summary>
		private static string LiteralToRegex(string literal) {
			return "^" + System.Text.RegularExpressions.Regex.Escape(literal) + "$";
		}

		/// <summary>
		/// Regex.Escape turns * and ? into \* and \?, which are then swapped for .* and ., e.g.
		/// "AB*C?" becomes "^AB.*C.$".
		/// </summary>
		private static string WildcardToRegex(string pattern) {
			return "^"
				+ System.Text.RegularExpressions.Regex.Escape(pattern)
					.Replace("\\*", ".*")
					.Replace("\\?", ".")
				+ "$";
		}
	}
}
