/// <summary>
/// Subtracts 0x1469 from every character of the input and returns the result as an interned string.
/// </summary>
internal static class StringDecoder
{
    internal static string Decode(string value)
    {
        char[] chArray = value.ToCharArray();
        for (int i = chArray.Length - 1; i >= 0; i--)
        {
            chArray[i] = (char) (chArray[i] - 0x1469);
        }
        return string.Intern(new string(chArray));
    }
}
