using System.Globalization;

namespace Tyrant.Utils
{
    /// <summary>
    /// String helpers: number text to int (0 when it is not a number) and the alphanumeric test.
    /// </summary>
    public static class DataExtensions
    {
        public static int ToInt(this string s)
        {
            int value;
            int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static bool IsAlphaNumeric(this string s)
        {
            foreach (char c in s)
            {
                if (!char.IsLetterOrDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
