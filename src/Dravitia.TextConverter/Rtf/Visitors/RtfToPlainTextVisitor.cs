/*
 * Flattens a parsed RTF document into one plain-text string. VisitFoundRtf walks the top-level
 * components in order and passes three flags by reference through every helper, so group recursion
 * and text runs share the same state. Text, line breaks, tabs and escaped characters are appended
 * as they are met, and escaped bytes are decoded through Windows-1252. Bookmarks whose names start
 * with FELD are rendered as double quotes around the text between start and end, with spaces added
 * to keep the quoted part apart from neighbouring words. Other bookmarks produce no output.
 */
using Antlr4.Runtime.Misc;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravitia.TextConverter.Rtf
{
    internal class RtfToPlainTextVisitor : RtfParserBaseVisitor<string>
    {
        public override string VisitFoundRtf([Antlr4.Runtime.Misc.NotNull] RtfParser.FoundRtfContext context)
        {
            // Registration lets GetEncoding(1252) below resolve on runtimes without built-in code
            // pages; it runs on every visit.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            var pushedSb = new StringBuilder();

            // True when the last output ended with a visible character, so an opening field quote
            // gets a space before it.
            var appendWhitespaceBeforeBookmark = false;
            // True right after a closing field quote, so the next visible text gets a separating
            // space.
            var lastAddedBookmarkEnd = false;
            // Set by a FELD bookmark start and cleared by its end; a closing quote is written only
            // while it is set.
            var hasOpenedBookmark = false;

            foreach (var rtfComponent in context._rtfComponents)
            {
                VisitRtfComponentContext(
                    pushedSb,
                    rtfComponent,
                    ref appendWhitespaceBeforeBookmark,
                    ref lastAddedBookmarkEnd,
                    ref hasOpenedBookmark);
            }

            // Not trimmed here; the caller removes whitespace before line breaks and trims the
            // whole string.
            return pushedSb.ToString();
        }

        /// <summary>
        /// Sends a component to the text handler or the group handler; any other context type
        /// throws NotImplementedException.
        /// </summary>
        private void VisitRtfComponentContext(
            StringBuilder stringBuilder,
            RtfParser.RtfComponentContext context,
            ref bool appendWhitespaceBeforeBookmark,
            ref bool lastAddedBookmarkEnd,
            ref bool hasOpenedBookmark)
        {
            if (context is RtfParser.FoundRtfTextContext foundRtfTextContext)
            {
                VisitFoundRtfTextContext(
                        stringBuilder,
                        foundRtfTextContext,
                        ref appendWhitespaceBeforeBookmark,
                        ref lastAddedBookmarkEnd,
                        ref hasOpenedBookmark);
            }
            else if (context is RtfParser.FoundRtfGroupContext groupContext)
            {
                VisitFoundRtfGroup(
                        stringBuilder,
                        groupContext,
                        ref appendWhitespaceBeforeBookmark,
                        ref lastAddedBookmarkEnd,
                        ref hasOpenedBookmark);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// A group whose name is missing or whitespace is skipped together with all its contents.
        /// Bookmark groups never have their contents rendered. Every other named group, such as a
        /// formatting group, is walked recursively with the same flags.
        /// </summary>
        private void VisitFoundRtfGroup(
            StringBuilder stringBuilder,
            [NotNull] RtfParser.FoundRtfGroupContext context,
            ref bool appendWhitespaceBeforeBookmark,
            ref bool lastAddedBookmarkEnd,
            ref bool hasOpenedBookmark)
        {
            if (string.IsNullOrWhiteSpace(context?.group?.groupName?.Text))
            {
                return;
            }

            var name = context.group.groupName.Text.Trim();
            if (name.Equals("\\bkmkstart", StringComparison.OrdinalIgnoreCase))
            {
                // The bookmark name is the concatenated text of the group's components, e.g. FELD1
                // from {\bkmkstart FELD1}.
                var bookmarkName = context.group._rtfComponents.Select(c => c.GetText()).Aggregate((f, n) => f + n);

                // Don't render fields
                if (bookmarkName.StartsWith("FELD", StringComparison.OrdinalIgnoreCase))
                {
                    // Example: after the text "see" the flag is true, so a FELD bookmark start
                    // writes a space and a quote, giving: see "
                    if (appendWhitespaceBeforeBookmark)
                    {
                        stringBuilder.Append(" ");
                    }
                    hasOpenedBookmark = true;
                    stringBuilder.Append("\"");
                }
            }
            else if (name.Equals("\\bkmkend", StringComparison.OrdinalIgnoreCase))
            {
                // A bookmark end with no open FELD start writes nothing, and a non-FELD end leaves
                // an open field open.
                if (hasOpenedBookmark)
                {
                    var bookmarkName = context.group._rtfComponents.Select(c => c.GetText());
                    var name2 = bookmarkName.Any()
                        ? bookmarkName.Aggregate((f, n) => f + n)
                        : string.Empty;
                    if (name2.StartsWith("FELD", StringComparison.OrdinalIgnoreCase))
                    {
                        // End field quoting, don't render anything for field components resp. the bookmark
                        stringBuilder.Append("\"");
                        lastAddedBookmarkEnd = true;
                        hasOpenedBookmark = false;
                    }
                }
            }
            else
            {
                // Nested groups share the same builder and flags, so their text lands in document
                // order.
                foreach (var component in context.group._rtfComponents)
                {
                    VisitRtfComponentContext(
                        stringBuilder,
                        component,
                        ref appendWhitespaceBeforeBookmark,
                        ref lastAddedBookmarkEnd,
                        ref hasOpenedBookmark);
                }
            }
        }

        /// <summary>
        /// Appends each text component in order and updates the spacing flags after every one.
        /// </summary>
        private void VisitFoundRtfTextContext(
            StringBuilder stringBuilder,
            RtfParser.FoundRtfTextContext context,
            ref bool appendWhitespaceBeforeBookmark,
            ref bool lastAddedBookmarkEnd,
            ref bool hasOpenedBookmark)
        {
            foreach (var groupingComponent in context.textComponent._textComponents)
            {
                if (groupingComponent.text != null)
                {
                    var text = groupingComponent.text.Text;
                    // Continuing the example: after the closing quote, "today" starts with a
                    // visible letter, so a space is added and the output reads: see "Name" today.
                    // Text that starts with whitespace, a period or a comma gets no space.
                    if (lastAddedBookmarkEnd)
                    {
                        if (!string.IsNullOrWhiteSpace(text.First().ToString()) &&
                            text.First() != '.' &&
                            text.First() != ',')
                        {
                            stringBuilder.Append(" ");
                        }
                    }
                    // Only the last character counts: "abc " sets the flag to false, and "abc"
                    // sets it to true.
                    appendWhitespaceBeforeBookmark = !string.IsNullOrWhiteSpace(text.Last().ToString());
                    stringBuilder.Append(text);
                    lastAddedBookmarkEnd = false;
                }
                else if (groupingComponent.linebreak != null)
                {
                    // Line breaks and tabs count as whitespace, so no space is added on either
                    // side of them.
                    appendWhitespaceBeforeBookmark = false;
                    stringBuilder.Append(Environment.NewLine);
                    lastAddedBookmarkEnd = false;
                }
                else if (groupingComponent.tabstopp != null)
                {
                    appendWhitespaceBeforeBookmark = false;
                    stringBuilder.Append("\t");
                    lastAddedBookmarkEnd = false;
                }
                else if (groupingComponent.escaped != null)
                {
                    // Escaped symbols count as visible. They get a space after a closing quote and
                    // cause one before an opening quote.
                    appendWhitespaceBeforeBookmark = true;
                    if (lastAddedBookmarkEnd)
                    {
                        stringBuilder.Append(" ");
                    }
                    // Drops the leading backslash of the escape, e.g. \{ becomes {.
                    stringBuilder.Append(groupingComponent.escaped.Text.Substring(1));
                    lastAddedBookmarkEnd = false;
                }
                else if (groupingComponent.unicodeEscaped != null)
                {
                    if (lastAddedBookmarkEnd)
                    {
                        stringBuilder.Append(" ");
                    }
                    // The flags are updated before decoding, so they change even when the byte is
                    // later dropped.
                    appendWhitespaceBeforeBookmark = true;
                    lastAddedBookmarkEnd = false;
                    // Skips the two prefix characters and reads the rest as hex, e.g. \'e4 gives
                    // byte 0xE4. That byte is then decoded as a single Windows-1252 character.
                    var escapedByte = Convert.ToByte(groupingComponent.unicodeEscaped.Text.Substring(2), fromBase: 16);
                    // Now we have the escaped byte, for which we have to find the correct ANSI(265-1252)-Unicode-Character
                    // to do so, we have to look it up in the Windows-1252 encoding
                    if (escapedByte.IsPrintableUnicodeEscape())
                    {
                        // Reached only for bytes IsPrintableUnicodeEscape accepts. Control bytes
                        // it rejects are dropped silently, while NUL, tab, LF, FF and CR are
                        // decoded and appended.
                        var windowsAnsiEncoding = System.Text.Encoding.GetEncoding(1252);
                        var character = windowsAnsiEncoding.GetString(new[] { escapedByte });

                        // Special escaping for specific character
                        if (!Regex.IsMatch(character, "･"))
                        {
                            stringBuilder.Append(character);
                        }
                    }
                }
                else if (groupingComponent.decimalEscaped != null)
                {
                    // Decimal escapes follow the same spacing rules as hex escapes: a space after
                    // a closing quote, and the flag marked visible even if nothing is appended.
                    if (lastAddedBookmarkEnd)
                    {
                        stringBuilder.Append(" ");
                    }
                    appendWhitespaceBeforeBookmark = true;
                    lastAddedBookmarkEnd = false;
                    var textToParse = groupingComponent.decimalEscaped.Text.Substring(2).TrimEnd(); // Parse text without initial "\'" prefix and possible trailing spaces
                    // Text that is not an integer, or lies outside 0 to 255, is dropped without
                    // output.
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
                                stringBuilder.Append(character);
                            }
                        }
                    }
                }
            }
        }
    }
}
