namespace Dravitia.TextConverter.Rtf
{
    static class ByteExtensions
    {
        /// <summary>
        /// Returns false for control characters other than NUL, TAB, LF, FF and CR.
        /// </summary>
        public static bool IsPrintableUnicodeEscape(this byte unicodeByte)
        {
            if (unicodeByte >= 1
                && unicodeByte <= 8)
            {
                return false;
            }

            if (unicodeByte == 11)
            {
                return false;
            }

            if (unicodeByte >= 14
                && unicodeByte <= 31)
            {
                return false;
            }

            return true;
        }
    }
}
