/*
 * Static helpers for removing or taking a string's last characters and for stripping ASCII digits.
 */
using System.Linq;

public class StringUtilities
{
    public static string RemoveSuffixFromString(string s, int suffixLength)
    {
        // "abc123" with 3 gives "abc"; a length larger than the string makes Substring throw.
        return s.Substring(0, s.Length - suffixLength);
    }

    public static string GetSuffixSubstring(string s, int suffixLength)
    {
        // "abc123" with 3 gives "123".
        return s.Substring(s.Length - suffixLength, suffixLength);
    }

    public static string RemoveDigitsFromString(string input)
    {
        string output = input;

        // Keeps every character outside '0' to '9', so "a1b2" gives "ab".
        output = new string(output.ToCharArray().Where(c => c < '0' || c > '9').ToArray());
        return output;
    }

}
