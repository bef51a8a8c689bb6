/*
 * Turns RTF input into plain text or into a list of text and bookmark segments. Both public entry
 * points return an empty result for null or whitespace input and normalize line starts first. They
 * then share GetParseTree. A parse that yields plain text is returned unchanged; an RTF tree is
 * handed to the matching visitor.
 */
using System;
using Antlr4.Runtime;
using System.Text.RegularExpressions;
using Antlr4.Runtime.Tree;

namespace Dravitia.TextConverter.Rtf
{
    public class RtfToText
    {
        /// <summary>
        /// Converts a RTF formatted String to plain text.
        /// </summary>
        /// <param name="rtfInput">The RTF to convert.</param>
        /// <returns>The converted plain text without any formatting information.</returns>
        public static string ConvertRtfToText(string rtfInput)
        {
            if (string.IsNullOrWhiteSpace(rtfInput))
            {
                return string.Empty;
            }
            // Line ends are trimmed during normalization, and the converted result is trimmed once
            // more here.
            return
                ConvertRtfText(rtfInput.NormalizeLineStarts())
                .Trim();
        }

        public static SegmentedRtf ConvertRtfToSegmentedText(string rtfInput)
        {
            if (string.IsNullOrWhiteSpace(rtfInput))
            {
                return new SegmentedRtf();
            }

            // Passing false keeps trailing spaces and tabs on each line, so text segments keep
            // them too.
            return ConvertRtfTextToSegmented(rtfInput.NormalizeLineStarts(false));
        }

        private static string ConvertRtfText(string rtfInput)
        {
            var parseTree = GetParseTree(rtfInput);

            // Input the grammar recognizes as plain text bypasses the visitor and the line-break
            // cleanup below.
            if (parseTree is RtfParser.FoundPlainTextContext plainText)
            {
                return plainText.plaintext.GetText();
            }

            var visitor = new RtfToPlainTextVisitor();
            var parsedText = visitor.VisitFoundRtf((RtfParser.FoundRtfContext)parseTree);

            // Removes spaces and tabs before every line break and unifies the break, e.g. "a
            // \t\r\nb" becomes "a" + Environment.NewLine + "b".
            return Regex.Replace(parsedText, "( |\\t)*(\r\n?|\n)", Environment.NewLine).Trim();
        }

        private static SegmentedRtf ConvertRtfTextToSegmented(string rtfInput)
        {
            var parseTree = GetParseTree(rtfInput);

            if (parseTree is RtfParser.FoundPlainTextContext plainText)
            {
                var text = plainText.plaintext.GetText();
                return new SegmentedRtf
                {
                    Segments = { new RtfTextSegment { Text = text } }
                };
            }

            var visitor = new RtfToSegmentedPlainTextVisitor();
            return visitor.VisitFoundRtf((RtfParser.FoundRtfContext)parseTree);
        }

        private static IParseTree GetParseTree(string rtfInput)
        {
            var inputStream = new AntlrInputStream(rtfInput);
            var inputLexer = new RtfLexer(inputStream);
            var tokenStream = new CommonTokenStream(inputLexer);
            var inputParser = new RtfParser(tokenStream);
            // Removing the listeners keeps syntax errors from being printed by the default ANTLR
            // console listener.
            inputLexer.RemoveErrorListeners();
            inputParser.RemoveErrorListeners();
            // The faster SLL prediction is tried first. If that parse throws, tokens and parser
            // are rewound and the document is parsed again with full LL prediction, whose
            // exceptions propagate to the caller.
            inputParser.Interpreter.PredictionMode = Antlr4.Runtime.Atn.PredictionMode.Sll;
            try
            {
                return inputParser.textDocument();
            }
            catch (Exception)
            {
                tokenStream.Reset(); // rewind input stream
                inputParser.Reset();

                inputParser.Interpreter.PredictionMode = Antlr4.Runtime.Atn.PredictionMode.Ll;
                return inputParser.textDocument();
            }
        }
    }
}
