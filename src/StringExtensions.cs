/*
 * Repeats a string a given number of times: "ab".Multiply(3) returns "ababab".
 */
using System.Text;

public static class StringExtensions {
	public static string Multiply(this string source, int multiplier) {
		StringBuilder sb = new StringBuilder(multiplier * source.Length);
		for (int i = 0; i < multiplier; i++) {
			sb.Append(source);
		}

		return sb.ToString();
	}
}
