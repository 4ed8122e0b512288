/// <summary>
/// Shifts each character's code down by 5225 and returns the interned result, so equal outputs
/// share one instance.
/// </summary>
internal static class StringDecoder {
    internal static string Decode(string encoded) {
        char[] chars = encoded.ToCharArray();
        for (int i = chars.Length - 1; i >= 0; i--) {
            chars[i] = (char)(chars[i] - 5225);
        }
        return string.Intern(new string(chars));
    }
}
