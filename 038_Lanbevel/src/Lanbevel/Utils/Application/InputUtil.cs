/*
 * Lists the characters that can be typed on the keyboard layout of a given specific culture.
 */
using System;
using System.Globalization;
using System.Linq;
using Lanbevel.Utils.Application.Win32;
namespace Lanbevel.Utils.Application
{
    public static class InputUtil
    {
        public static char[] GetAvailableCharacters(CultureInfo culture)
        {
            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }
            if (culture.IsNeutralCulture)
            {
                throw new ArgumentException(string.Format("'{0}' is a neutral culture.", culture.Name), "culture");
            }
            // Tests each char code from 32 through 65534 (start 32, count 65503) and keeps those
            // for which GetVirtualKeyCode does not report -1.
            var chars = Enumerable.Range(32, 65503).Select(n => (char)n).Where(c => User32Imports.GetVirtualKeyCode(c, culture) != -1).ToArray();
            if (chars.Length == 0)
            {
                throw new InvalidOperationException(string.Format("Input language '{0}' is not installed.", culture.Name));
            }

            return chars;
        }
    }
}
