/// <summary>
/// Subtracts one fixed amount from each character code and returns the interned resulting string.
/// </summary>
internal static class StringDecoder
{
    internal static string Decode(string encoded)
    {
        char[] chars = encoded.ToCharArray();
        for (int i = chars.Length - 1; i >= 0; i--)
        {
            chars[i] = (char)(chars[i] - 5225);
        }
        return string.Intern(new string(chars));
    }
}
