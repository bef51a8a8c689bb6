using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravitia.TextConverter.Rtf
{
    public static class StringLineStartNormalizationExtensions
    {
        /// <summary>
        /// Takes the first two lines, and trims away all whitespace characters from the start of the lines from all following lines. 
        /// This is required for processing the results of C# string literals that are indented.
        /// Also removes spaces and tabs at the end of the strings.
        /// </summary>
        public static string NormalizeLineStarts(this string source) => source.NormalizeLineStarts(trimLineEnds: true);

        /// <summary>
        /// Takes the first two lines, and trims away all whitespace characters from the start of the lines from all following lines. 
        /// This is required for processing the results of C# string literals that are indented.
        /// Also removes spaces and tabs at the end of the strings.
        /// </summary>
        public static string NormalizeLineStarts(this string source, bool trimLineEnds)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return string.Empty;
            }

            // Replace hard spaces
            var nonBreakableSpace = char.ConvertFromUtf32(160)[0];
            source = source.Replace(nonBreakableSpace, ' ');

            // Splits on CRLF, CR or LF and drops leading blank lines; since source has a non-blank
            // line, at least one line is left, so allLines[0] below always exists.
            var allLines = Regex.Split(source, "\r\n?|\n").SkipWhile(string.IsNullOrWhiteSpace).ToArray();
            List<string> lines;
            if (allLines.Length > 2)
            {
                var spaceCounts = allLines.Select((curr, index) => curr.TakeWhile(currChar => currChar == ' ').Count());
                // Smallest run of leading spaces (tabs not counted) over non-blank lines; the
                // first line counts only if indented. Example: "a", "    b", "      c" gives 4, so
                // "b" and "  c".
                var trimSpacesCount = spaceCounts.Where((curr, index) => (index > 0 || curr > 0) && !string.IsNullOrWhiteSpace(allLines[index])).DefaultIfEmpty().Min();

                lines = new List<string> { allLines.First().TrimStart() }.Concat(
                        allLines.Where((curr, index) => index > 0)
                                .Select(curr =>
                                {
                                    // Blank lines shorter than the cut become empty rather than
                                    // throwing.
                                    return trimSpacesCount == 0 ? curr : curr.Substring(Math.Min(trimSpacesCount, curr.Length));
                                })).ToList();
            }
            else if (allLines.Length == 2)
            {
                // With exactly two lines, the second keeps its indentation.
                lines = new List<string> { allLines[0].TrimStart(), allLines[1] };
            }
            else
            {
                lines = new List<string> { allLines[0].TrimStart() };
            }

            if (trimLineEnds && lines.Count > 0)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    lines[i] = lines[i].TrimEnd();
                }
            }

            string normalizedString;
            // AppendLine also uses Environment.NewLine, so both branches give the same text; the
            // final TrimEnd drops trailing blank lines even when trimLineEnds is false.
            if (allLines.Length > 100)
            {
                var sb = new StringBuilder();
                foreach (var l in lines)
                {
                    sb.AppendLine(l);
                }
                normalizedString = sb.ToString().TrimEnd();
            }
            else
            {
                normalizedString = lines.Aggregate((curr, next) => curr + Environment.NewLine + next).TrimEnd();
            }

            return normalizedString;
        }
    }
}
