/*
 * Checks the RTF converter both ways. RtfToText turns RTF into plain text, or into segments of
 * text and bookmarks. TextToRtf builds RTF from plain text or from segments. Text without an RTF
 * header passes through unchanged.
 */
using Dravitia.TextConverter.Rtf;
using Xunit;

namespace FindWiz.Tests
{
    public class RtfTests
    {
        /// <summary>
        /// Line breaks are turned into \n, so the expected strings stay short.
        /// </summary>
        private static string Convert(string rtf) => RtfToText.ConvertRtfToText(rtf).Replace("\r\n", "\n");

        [Fact]
        public void WordPadRtfBecomesItsText()
        {
            var rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\nouicompat\\deflang1033{\\fonttbl{\\f0\\fnil\\fcharset0 Calibri;}"
                + "{\\f1\\fnil\\fcharset204 Calibri;}}\r\n{\\colortbl ;\\red255\\green0\\blue0;}\r\n"
                + "{\\*\\generator Riched20 10.0.19041}\\viewkind4\\uc1 \r\n"
                + "\\pard\\sa200\\sl276\\slmult1\\f0\\fs22\\lang9 Caf\\'e9 au \\b lait\\b0  \\{x\\} C:\\\\dir\\par\r\n"
                + "Name:\\tab Value\\par\r\n"
                + "\\f1\\lang1049\\u1055?\\u1088?\\u1080?\\u1074?\\u1077?\\u1090?\\f0\\lang9\\par\r\n}\r\n";

            Assert.Equal("Café au lait {x} C:\\dir\nName:\tValue\nПривет", Convert(rtf));
        }

        [Fact]
        public void WordDestinationsAreSkippedAndTheirResultsKept()
        {
            var rtf = "{\\rtf1\\ansi{\\fonttbl{\\f0\\froman Times;}}{\\stylesheet{\\s0 Normal;}}"
                + "{\\info{\\title Secret title}{\\author Me}}{\\*\\rsidtbl \\rsid123}"
                + "{\\*\\bkmkstart _Toc1}{\\rtlch\\fcs1 Don\\rquote t }{\\*\\bkmkend _Toc1}"
                + "{\\field{\\*\\fldinst {\\rtlch HYPERLINK \"http://x\" \\\\l \\{a\\}}}{\\fldrslt {\\ul link}}}"
                + "\\line {\\pict\\wmetafile8 0a0b{\\*\\blipuid 01}ff}\\ldblquote q\\rdblquote\\~\\endash\\_1\\par}";

            // The font table, stylesheet, info group and every \* destination are skipped, and so
            // is the picture. Of the field, the fldinst is dropped and the fldrslt "link" kept.
            // \rquote, \ldblquote, \rdblquote and \endash become their typographic characters, and
            // \_ becomes a hyphen.
            Assert.Equal("Don’t link\n“q” –-1", Convert(rtf));
        }

        [Fact]
        public void IndentedRtfLosesItsIndentAcrossEmptyAndShortLines()
        {
            var rtf = "{\\rtf1\n    first\\par\n\n    second}\n  ";

            // The indent before each line, the blank line between them and the spaces after the
            // closing brace are all dropped.
            Assert.Equal("first\nsecond", Convert(rtf));
        }

        [Fact]
        public void UnicodeEscapesDropTheirFallback()
        {
            // \'hh fallback, a delimiter space, a negative N and a surrogate pair (U+1F600)
            var rtf = "{\\rtf1\\uc1 \\u1055\\'cf\\u1080 ?\\u-10179?\\u-8704? \\'93ok\\'94}";

            Assert.Equal("Пи\U0001F600 “ok”", Convert(rtf));
        }

        [Fact]
        public void FieldBookmarksAreQuotedInPlainText()
        {
            var rtf = "{\\rtf1 see{\\bkmkstart FELD1}value{\\bkmkend FELD1}next}";

            // Text inside a bookmark pair comes out in double quotes, set off by spaces.
            Assert.Equal("see \"value\" next", Convert(rtf));
        }

        [Fact]
        public void TextThatIsNotRtfPassesThrough()
        {
            var text = "{not rtf} \\par here\nsecond line";

            // Without an RTF header the input comes back as it is, literal \par included, and as a
            // single text segment.
            Assert.Equal(text, Convert(text));
            var segment = Assert.IsType<RtfTextSegment>(Assert.Single(RtfToText.ConvertRtfToSegmentedText(text).Segments));
            Assert.Equal(text, segment.Text.Replace("\r\n", "\n"));
        }

        [Fact]
        public void TextToRtfAndBackGivesTheText()
        {
            var text = "1 apple {and} C:\\pears\tfor\nyou";

            var rtf = TextToRtf.ConvertPlainTextToRtf(text);

            // The text follows the {\rtf1 header directly, with no font or colour table in
            // between.
            Assert.StartsWith("{\\rtf1 1 apple", rtf);
            // Braces, the backslash, the tab and the newline all survive the escape and the
            // conversion back.
            Assert.Equal(text, Convert(rtf));
            // A leading space is kept too, in a single text segment.
            var segments = RtfToText.ConvertRtfToSegmentedText(TextToRtf.ConvertPlainTextToRtf(" 2 pears")).Segments;
            Assert.Equal(" 2 pears", Assert.IsType<RtfTextSegment>(Assert.Single(segments)).Text);
        }

        [Fact]
        public void SegmentedConversionKeepsBookmarks()
        {
            var segmented = new SegmentedRtf();
            segmented.Segments.Add(new RtfTextSegment { Text = "Hello " });
            segmented.Segments.Add(new RtfBookmarkStartSegment { Identifier = "mark" });
            segmented.Segments.Add(new RtfTextSegment { Text = "{world}" });
            segmented.Segments.Add(new RtfBookmarkEndSegment { Identifier = "mark" });

            // Bookmarks round-trip as their own segments, and braces inside text stay plain text.
            var segments = RtfToText.ConvertRtfToSegmentedText(TextToRtf.ConvertPlainTextToRtf(segmented)).Segments;

            Assert.Collection(segments,
                s => Assert.Equal("Hello ", Assert.IsType<RtfTextSegment>(s).Text),
                s => Assert.Equal("mark", Assert.IsType<RtfBookmarkStartSegment>(s).Identifier),
                s => Assert.Equal("{world}", Assert.IsType<RtfTextSegment>(s).Text),
                s => Assert.Equal("mark", Assert.IsType<RtfBookmarkEndSegment>(s).Identifier));
        }
    }
}
