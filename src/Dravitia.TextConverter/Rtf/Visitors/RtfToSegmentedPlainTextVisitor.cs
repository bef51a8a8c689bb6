/*
 * Converts a parsed RTF document into a SegmentedRtf, a flat list of text runs and bookmark
 * markers in document order. VisitFoundRtf creates a fresh list in _segmentedRtf, and the private
 * helpers append to it while recursing through groups. Those helpers therefore rely on
 * VisitFoundRtf having run first. Unlike the plain-text visitor, every bookmark start and end
 * becomes its own segment carrying its name, and no quotes or separating spaces are added. Escaped
 * bytes are decoded through Windows-1252 with the same control-byte filtering.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Antlr4.Runtime.Misc;

namespace Dravitia.TextConverter.Rtf
{
    internal class RtfToSegmentedPlainTextVisitor : RtfParserBaseVisitor<SegmentedRtf>
    {
        /// <summary>
        /// Replaced on every VisitFoundRtf call, so concurrent visits on one instance would share
        /// and overwrite it.
        /// </summary>
        private SegmentedRtf _segmentedRtf;

        public override SegmentedRtf VisitFoundRtf([NotNull] RtfParser.FoundRtfContext context)
        {
            // Lets GetEncoding(1252) resolve on runtimes without built-in code pages.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            _segmentedRtf = new SegmentedRtf();

            foreach (var rtfComponent in context._rtfComponents)
            {
                VisitRtfComponentContext(rtfComponent);
            }

            return _segmentedRtf;
        }

        /// <summary>
        /// Text contexts become text segments and groups are handled recursively; any other context
        /// type throws NotImplementedException.
        /// </summary>
        private void VisitRtfComponentContext(RtfParser.RtfComponentContext context)
        {
            if (context is RtfParser.FoundRtfTextContext foundRtfTextContext)
            {
                VisitFoundRtfTextContext(foundRtfTextContext);
            }
            else if (context is RtfParser.FoundRtfGroupContext groupContext)
            {
                VisitRtfGroup(groupContext);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        private void VisitRtfGroup([NotNull] RtfParser.FoundRtfGroupContext context)
        {
            // Unnamed groups are skipped with their contents, so their text produces no segment.
            if (string.IsNullOrWhiteSpace(context?.group?.groupName?.Text))
            {
                return;
            }

            var name = context.group.groupName.Text.Trim();
            if (name.Equals("\\bkmkstart", StringComparison.OrdinalIgnoreCase))
            {
                // Every bookmark name is kept, whatever its prefix; e.g. {\bkmkstart Mark1} adds a
                // start segment with Identifier Mark1.
                var bookmarkName = context.group._rtfComponents
                    .Select(c => c.GetText())
                    .Aggregate((f, n) => f + n);

                _segmentedRtf.Segments.Add(new RtfBookmarkStartSegment
                {
                    Identifier = bookmarkName,
                });
            }
            else if (name.Equals("\\bkmkend", StringComparison.OrdinalIgnoreCase))
            {
                // An end group with no components gets an empty Identifier instead of an
                // aggregated name.
                var bookmarkName = context.group._rtfComponents.Select(c => c.GetText());
                var bookmarkNameString = bookmarkName.Any()
                    ? bookmarkName.Aggregate((f, n) => f + n)
                    : string.Empty;

                _segmentedRtf.Segments.Add(new RtfBookmarkEndSegment
                {
                    Identifier = bookmarkNameString,
                });
            }
            else
            {
                // Other groups are flattened: their text and bookmarks join the same list in
                // order.
                foreach (var component in context.group._rtfComponents)
                {
                    VisitRtfComponentContext(component);
                }
            }
        }

        /// <summary>
        /// Collects one text context into a single segment, with line breaks as Environment.NewLine
        /// and tab stops as a tab character.
        /// </summary>
        private void VisitFoundRtfTextContext(RtfParser.FoundRtfTextContext context)
        {
            var sb = new StringBuilder();
            foreach (var groupingComponent in context.textComponent._textComponents)
            {
                if (groupingComponent.text != null)
                {
                    var text = groupingComponent.text.Text;
                    sb.Append(text);
                }
                else if (groupingComponent.linebreak != null)
                {
                    sb.Append(Environment.NewLine);
                }
                else if (groupingComponent.tabstopp != null)
                {
                    sb.Append("\t");
                }
                else if (groupingComponent.escaped != null)
                {
                    // Strips the backslash of an escaped symbol, e.g. \} becomes }.
                    sb.Append(groupingComponent.escaped.Text.Substring(1));
                }
                else if (groupingComponent.unicodeEscaped != null)
                {
                    // The hex digits after the two prefix characters give the byte, e.g. \'e4
                    // gives 0xE4.
                    var escapedByte = Convert.ToByte(groupingComponent.unicodeEscaped.Text.Substring(2), fromBase: 16);
                    // Now we have the escaped byte, for which we have to find the correct ANSI(265-1252)-Unicode-Character
                    // to do so, we have to look it up in the Windows-1252 encoding
                    if (escapedByte.IsPrintableUnicodeEscape())
                    {
                        // Reached only for bytes IsPrintableUnicodeEscape accepts; rejected
                        // control bytes add nothing.
                        var windowsAnsiEncoding = System.Text.Encoding.GetEncoding(1252);
                        var character = windowsAnsiEncoding.GetString(new[] { escapedByte });

                        // Special escaping for specific character
                        if (!Regex.IsMatch(character, "･"))
                        {
                            sb.Append(character);
                        }
                    }
                }
                else if (groupingComponent.decimalEscaped != null)
                {
                    var textToParse = groupingComponent.decimalEscaped.Text.Substring(2).TrimEnd(); // Parse text without initial "\'" prefix and possible trailing spaces
                    // Non-numeric text or values outside 0 to 255 are skipped without output.
                    if (int.TryParse(textToParse, out var decimalRepresentation)
                        && decimalRepresentation >= byte.MinValue
                        && decimalRepresentation <= byte.MaxValue)
                    {
                        // Now we have the escaped byte, for which we have to find the correct ANSI(265-1252)-Unicode-Character
                        // to do so, we have to look it up in the Windows-1252 encoding
                        var byteRepresentation = (byte)decimalRepresentation;
                        if (byteRepresentation.IsPrintableUnicodeEscape())
                        {
                            var windowsAnsiEncoding = System.Text.Encoding.GetEncoding(1252);
                            var character = windowsAnsiEncoding.GetString(new[] { byteRepresentation });

                            // Special escaping for specific character
                            if (!Regex.IsMatch(character, "･"))
                            {
                                sb.Append(character);
                            }
                        }
                    }
                }
            }

            // A segment is added for every text context, even when all its components were dropped
            // and Text is empty. Adjacent text contexts yield separate segments.
            _segmentedRtf.Segments.Add(new RtfTextSegment
            {
                Text = sb.ToString(),
            });
        }
    }
}
