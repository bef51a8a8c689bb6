using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Dravitia.TextConverter.Rtf;
using HtmlAgilityPack;

namespace Dravitia.TextConverter.Html
{
    public class HtmlToText
    {
        // Elements whose text stands on lines of its own ("h" and "p" also cover ODF's text:h and text:p).
        private static readonly HashSet<string> BlockElements = new HashSet<string>
        {
            "address", "article", "aside", "blockquote", "body", "caption", "center", "dd", "div", "dl", "dt",
            "fieldset", "figcaption", "figure", "footer", "form", "h", "h1", "h2", "h3", "h4", "h5", "h6",
            "header", "hr", "html", "li", "main", "nav", "ol", "p", "pre", "section", "table", "td", "th",
            "title", "tr", "ul",
        };

        /// <summary>
        /// Converts an HTML (or XHTML/XML) formatted String to plain text.
        /// </summary>
        /// <param name="htmlInput">The HTML to convert.</param>
        /// <param name="trimLineEnds">Whether spaces and tabs at the end of the lines are removed.</param>
        /// <returns>The text of the document without tags, comments, scripts and styles; entities decoded,
        /// block elements and line breaks on lines of their own.</returns>
        public static string ConvertHtmlToPlaintext(string htmlInput, bool trimLineEnds)
        {
            // Null, empty or whitespace-only input gives an empty string without parsing.
            if (string.IsNullOrWhiteSpace(htmlInput))
            {
                return string.Empty;
            }

            var document = new HtmlDocument();
            document.LoadHtml(htmlInput);
            var sb = new StringBuilder();
            AppendText(sb, document.DocumentNode, false);
            // Joins lines with Environment.NewLine and drops leading blank lines.
            return sb.ToString().NormalizeLineStarts(trimLineEnds);
        }

        private static void AppendText(StringBuilder sb, HtmlNode node, bool preformatted)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Comment:
                    return;

                case HtmlNodeType.Text:
                    // Entities are decoded before collapsing, so &nbsp; becomes U+00A0, which the
                    // pattern below leaves alone; NormalizeLineStarts later turns it into a plain
                    // space.
                    var text = HtmlEntity.DeEntitize(((HtmlTextNode)node).Text);
                    if (!preformatted)
                    {
                        // Runs of blanks and line breaks are one space, and none at the start of a line.
                        text = Regex.Replace(text, "[ \t\r\n\f]+", " ");
                        if (sb.Length == 0 || sb[sb.Length - 1] == '\n')
                        {
                            text = text.TrimStart(' ');
                        }
                    }
                    sb.Append(text);
                    return;
            }

            // Drops any namespace prefix and the case, so "text:p" and "P" both match "p"; a name
            // without a colon is kept whole.
            var name = node.Name.Substring(node.Name.IndexOf(':') + 1).ToLowerInvariant();
            if (name == "script" || name == "style")
            {
                return;
            }
            // With the prefix gone, this also covers ODF's text:line-break, as the next check
            // covers text:tab.
            if (name == "br" || name == "line-break")
            {
                sb.Append('\n');
                return;
            }
            if (name == "tab")
            {
                sb.Append('\t');
                return;
            }

            var block = BlockElements.Contains(name);
            if (block)
            {
                // StartLine breaks only when not already at a line start, so nested blocks such as
                // li inside ul add no blank lines.
                StartLine(sb);
            }
            foreach (var child in node.ChildNodes)
            {
                // Once inside pre, every descendant keeps its whitespace.
                AppendText(sb, child, preformatted || name == "pre");
            }
            if (block)
            {
                StartLine(sb);
            }
        }

        private static void StartLine(StringBuilder sb)
        {
            if (sb.Length > 0 && sb[sb.Length - 1] != '\n')
            {
                sb.Append('\n');
            }
        }
    }
}
