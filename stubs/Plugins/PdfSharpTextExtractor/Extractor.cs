// Stand-in for PdfSharpTextExtractor (not served here): the shown text of each page, read with PDFsharp's content reader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;

namespace PdfSharpTextExtractor
{
    public class Extractor : IDisposable
    {
        readonly Dictionary<PdfDictionary, Font> fonts = new Dictionary<PdfDictionary, Font>();

        public Extractor(PdfDocument document) { }

        public static string PdfToText(string path)
        {
            var document = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            var text = new StringBuilder();
            using (var extractor = new Extractor(document))
                foreach (var page in document.Pages)
                    extractor.ExtractText(page, text);
            return text.ToString();
        }

        // Text-showing operators add their strings; moves to a new line add a newline; a wide gap in a TJ array adds a space.
        public void ExtractText(PdfPage page, StringBuilder target)
        {
            var pageFonts = page.Resources.Elements.GetDictionary("/Font");
            Font font = null;
            double? lineY = null;
            foreach (var op in ContentReader.ReadContent(page).OfType<COperator>())
            {
                var operands = op.Operands;
                switch (op.OpCode.Name)
                {
                    case "Tf":
                        var dictionary = pageFonts?.Elements.GetDictionary(operands[0].ToString());
                        font = dictionary == null ? null : fonts.TryGetValue(dictionary, out var f) ? f : fonts[dictionary] = new Font(dictionary);
                        break;
                    case "Tj":
                        Show(operands[0], font, target);
                        break;
                    case "TJ":
                        foreach (var item in (CArray)operands[0])
                            if (item is CString) Show(item, font, target);
                            else if (Number(item) < -250) target.Append(' ');
                        break;
                    case "'":
                    case "\"":
                        target.Append('\n');
                        Show(operands[operands.Count - 1], font, target);
                        break;
                    case "T*":
                        target.Append('\n');
                        break;
                    case "Td":
                    case "TD":
                        if (Number(operands[1]) != 0) target.Append('\n');
                        break;
                    case "Tm":
                        var y = Number(operands[5]);
                        if (lineY != null && lineY != y) target.Append('\n');
                        lineY = y;
                        break;
                }
            }
            target.Append('\n');
        }

        public void Dispose() => fonts.Clear();

        static double Number(CObject value) => value switch { CInteger i => i.Value, CReal r => r.Value, _ => 0 };

        static void Show(CObject value, Font font, StringBuilder target)
        {
            if (value is CString s) target.Append(font == null ? s.Value : font.Decode(s.Value));
        }

        // A font's codes: 2 bytes for composite (Type0) fonts, else 1; mapped to Unicode through its ToUnicode CMap when it has one.
        class Font
        {
            readonly int codeLength;
            readonly Dictionary<int, string> toUnicode = new Dictionary<int, string>();

            public Font(PdfDictionary font)
            {
                codeLength = font.Elements.GetName("/Subtype") == "/Type0" ? 2 : 1;
                var cmap = font.Elements.GetDictionary("/ToUnicode")?.Stream?.UnfilteredValue;
                if (cmap == null) return;
                var text = Encoding.ASCII.GetString(cmap);
                foreach (Match section in Regex.Matches(text, @"beginbfchar(.*?)endbfchar", RegexOptions.Singleline))
                    foreach (Match pair in Regex.Matches(section.Groups[1].Value, @"<(\w+)>\s*<(\w*)>"))
                        toUnicode[Hex(pair.Groups[1].Value)] = Utf16(pair.Groups[2].Value);
                foreach (Match section in Regex.Matches(text, @"beginbfrange(.*?)endbfrange", RegexOptions.Singleline))
                    foreach (Match range in Regex.Matches(section.Groups[1].Value, @"<(\w+)>\s*<(\w+)>\s*(<\w*>|\[[^\]]*\])"))
                    {
                        int low = Hex(range.Groups[1].Value), high = Hex(range.Groups[2].Value);
                        var destination = range.Groups[3].Value;
                        var list = Regex.Matches(destination, @"<(\w*)>").Select(m => m.Groups[1].Value).ToList();
                        for (int code = low; code <= high; code++)
                            if (destination[0] == '[') { if (code - low < list.Count) toUnicode[code] = Utf16(list[code - low]); }
                            else
                            {
                                var first = Utf16(list[0]);
                                toUnicode[code] = first.Substring(0, first.Length - 1) + (char)(first[^1] + code - low);
                            }
                    }
            }

            public string Decode(string codes)
            {
                if (toUnicode.Count == 0 && codeLength == 1) return codes;
                var text = new StringBuilder();
                for (int i = 0; i + codeLength <= codes.Length; i += codeLength)
                {
                    int code = codeLength == 2 ? codes[i] << 8 | codes[i + 1] : codes[i];
                    text.Append(toUnicode.TryGetValue(code, out var unicode) ? unicode : ((char)code).ToString());
                }
                return text.ToString();
            }

            static int Hex(string digits) => int.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

            static string Utf16(string digits) => string.Concat(Enumerable.Range(0, digits.Length / 4).Select(i => (char)Hex(digits.Substring(i * 4, 4))));
        }
    }
}
