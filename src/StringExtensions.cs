/*
 * Only "true", in any letter case, gives true; null or "1" give false.
 */
using System;

namespace gartetia.VirtualPrinter.App {
    public static class StringExtensions {
        public static bool ToBool(this string value)
        {
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
