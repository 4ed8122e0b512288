using System;

namespace DorsaTro.Common.Utils
{
  public class StringUtils
  {
    /// <summary>
    /// Unparsable or null input gives 0 here, so callers cannot tell a failed parse from a real 0.
    /// </summary>
    public static double ParseStringToDouble(string s)
    {
      double t = 0;
      Double.TryParse(s, out t);
      return t;
    }

    public static int ParseStringToInt(string s)
    {
      int t = 0;
      Int32.TryParse(s, out t);
      return t;
    }

    public static short ParseStringToShort(string s)
    {
      short t = 0;
      Int16.TryParse(s, out t);
      return t;
    }

    /// <summary>
    /// Accepts only "True" or "False", case-insensitive; anything else gives false.
    /// </summary>
    public static bool ParseStringToBool(string s)
    {
      bool b = false;
      Boolean.TryParse(s, out b);
      return b;
    }
  }
}
