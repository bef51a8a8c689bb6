/*
 * Checks HtmlToText.ConvertHtmlToPlaintext against exact expected strings on full HTML, on
 * ODF-style XML and on preformatted text, with and without trimming of line ends.
 */
using Dravitia.TextConverter.Html;
using Xunit;

namespace FindWiz.Tests
{
    public class HtmlTests
    {
        /// <summary>
        /// Line breaks are turned into \n, so the expected strings do not depend on the converter's
        /// newline style.
        /// </summary>
        private static string Convert(string html, bool trimLineEnds = true) =>
            HtmlToText.ConvertHtmlToPlaintext(html, trimLineEnds).Replace("\r\n", "\n");

        [Fact]
        public void HtmlBecomesItsText()
        {
            var html = "<!DOCTYPE html>\n<html><head><title>Fish &amp; Chips</title>\n"
                + "<style>p { color: red; }</style><script>var s = '<p>no</p>';</script></head>\n<body>\n"
                + "  <!-- a comment -->\n  <div><p>Caf&eacute; &lt;open&gt; &#8364;5&nbsp;&#x41;</p>\n"
                + "    <ul><li>one</li><li>t<b>w</b>o   \n   three</li></ul>\n"
                + "    first<br>second<br/><br>fourth</div>\n"
                + "  <table><tr><td>cell 1</td><td>cell 2</td></tr></table>\n</body></html>";

            // The script, the style and the comment vanish, while the title text is kept. Entities
            // decode, and each li, td and br ends a line. Two br in a row leave an empty line. The
            // spaces and newline inside the second li shrink to one space.
            Assert.Equal("Fish & Chips\nCafé <open> €5 A\none\ntwo three\nfirst\nsecond\n\nfourth\ncell 1\ncell 2",
                Convert(html));
        }

        [Fact]
        public void OdfAndXhtmlParagraphsStandOnTheirOwnLines()
        {
            var xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><office:document-content><office:body><office:text>"
                + "<text:h>Title</text:h><text:p>Hello <text:span>big</text:span></text:p>"
                + "<text:p>a<text:tab/>b<text:line-break/>c</text:p></office:text></office:body></office:document-content>";

            // text:h and text:p each end a line, text:span stays inline, text:tab becomes a tab
            // and text:line-break a newline.
            Assert.Equal("Title\nHello big\na\tb\nc", Convert(xml));
        }

        [Fact]
        public void TrimLineEndsDecidesOnTrailingBlanks()
        {
            var html = "<p>a&nbsp;</p><pre>b\t\nc</pre>";

            // By default, the trailing &nbsp; after a and the tab inside pre are trimmed; with
            // trimming off, both stay, the &nbsp; as a space.
            Assert.Equal("a\nb\nc", Convert(html));
            Assert.Equal("a \nb\t\nc", Convert(html, trimLineEnds: false));
        }
    }
}
