using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dravitia.TextConverter.Rtf
{
    /// <summary>
    /// Produces a minimal document: the "{\rtf1 " header, the escaped content, and a closing brace.
    /// </summary>
    public static class TextToRtf
    {
        /// <summary>
        /// Converts the given <paramref name="plainText"/> to RTF by escaping the necessary control sequences.
        /// </summary>
        /// <param name="plainText">The text to convert to RTF.</param>
        /// <returns>An RTF string with the given content.</returns>
        public static string ConvertPlainTextToRtf(string plainText)
        {
            // Null or whitespace-only text gives an empty string, not an empty RTF document.
            if (string.IsNullOrWhiteSpace(plainText))
            {
                return string.Empty;
            }
            var rtf = "{\\rtf1 ";
            rtf += plainText.EscapeForRtf();
            rtf += "}";
            return rtf;
        }

        /// <summary>
        /// Converts the given <paramref name="segmentedRtf"/> to RTF by escaping the necessary control sequences.
        /// </summary>
        /// <param name="segmentedRtf">The segmented text to convert to RTF.</param>
        /// <returns>An RTF string with the given content.</returns>
        public static string ConvertPlainTextToRtf(SegmentedRtf segmentedRtf)
        {
            if (segmentedRtf == null)
            {
                throw new ArgumentNullException(nameof(segmentedRtf));
            }

            // An empty segment list also gives an empty string, matching the string overload.
            if (segmentedRtf.Segments.Count == 0)
            {
                return string.Empty;
            }

            return "{\\rtf1 " +
                   segmentedRtf.Segments.Select(segment =>
                   {
                       switch (segment)
                       {
                           case RtfTextSegment textSegment:
                               return textSegment.Text.EscapeForRtf();

                           case RtfBookmarkStartSegment startSegment:
                               return $"{{\\bkmkstart {startSegment.Identifier.EscapeForRtf()}}}";

                           case RtfBookmarkEndSegment endSegment:
                               return $"{{\\bkmkend {endSegment.Identifier.EscapeForRtf()}}}";

                           default:
                               // Only the three segment types above are written. A new segment
                               // type has to be added here or it throws.
                               throw new NotSupportedException("The type given is not a supported rtf text segment. Given type was: " + segment.GetType());
                       }
                   }).Aggregate((c, n) => c + n) +
                   "}";
        }

        /// <summary>
        /// Backslashes are escaped first. If they came after the braces, the backslash added for
        /// "{" and "}" would be doubled again. Example: "a{b\c" becomes "a\{b\\c". Line breaks
        /// become "\par ", and "\r\n" counts as a single break. The trailing space after "\tab" and
        /// "\par" ends the control word, so following letters are not read as part of it.
        /// </summary>
        private static string EscapeForRtf(this string source) => Regex
                .Replace(source
                            .Replace("\\", "\\\\")
                            .Replace("{", "\\{")
                            .Replace("}", "\\}")
                            .Replace("\t", "\\tab "),
                        "\r\n?|\n", "\\par ");
    }
}
