using System;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using NPOI.HSSF.UserModel;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace FindWiz.Tests
{
    // A search over files of every format the plug-ins read, run as on the phone: the app started by its activity,
    // start folder and file types saved, the term typed, "Start the Search!" tapped, the hits list read when done.
    [Collection("App")]
    public class ExtractionTests
    {
        const string Term = "quokka";

        [Fact]
        public void Search_finds_text_in_xls_pdf_docx_ppt_and_pptx_skips_doc_and_closes_every_file()
        {
            var folder = Phone.Folder("extraction");
            WriteXls(Path.Combine(folder, "sheet.xls"));
            WritePpt(Path.Combine(folder, "deck.ppt"));
            // This file is not a workbook, so it must end up in Bad_Files_Info without stopping
            // the search.
            File.WriteAllText(Path.Combine(folder, "broken.xls"), "no workbook");
            WritePdf(Path.Combine(folder, "paper.pdf"));
            WriteDocx(Path.Combine(folder, "letter.docx"));
            WritePptx(Path.Combine(folder, "slides.pptx"));
            // The term is here as plain text, yet .doc is expected among the bad files and never
            // among the hits.
            File.WriteAllText(Path.Combine(folder, "old.doc"), "an old " + Term + " document");

            var phone = new Phone();
            phone.Start(folder, "Cbox3", "Cbox5", "Cbox6", "Cbox9", "Cbox13", "Cbox14");   // doc, docx, xls, pdf, pptx, ppt
            Phone.Paid();   // more files than the free version searches
            var locked = Path.Combine(folder, "locked.xls");
            WriteXls(locked);
            var temp = Directory.CreateTempSubdirectory().FullName;   // the temp folder, where OpenXml keeps a copy of each file it opens
            var tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
            // Path.GetTempPath reads TMPDIR on Unix, so temp files made during the search go to
            // temp, which is checked empty at the end.
            Environment.SetEnvironmentVariable("TMPDIR", temp);
            HitsRunningTotals results;
            // locked.xls stays open with FileShare.None for the whole search, and the search is
            // expected to list it by its full path among the bad files.
            using (File.Open(locked, FileMode.Open, FileAccess.Read, FileShare.None)) results = phone.Search(Term);
            Environment.SetEnvironmentVariable("TMPDIR", tmpdir);

            var hits = Phone.Rows(results);
            foreach (var name in new[] { "sheet.xls", "paper.pdf", "letter.docx", "deck.ppt", "slides.pptx" })
                Assert.Contains(hits, h => h.Contains(name) && h.Contains(Term));
            Assert.DoesNotContain(hits, h => h.Contains("old.doc"));
            Assert.Contains(App.Bad_Files_Info.Cast<Bad_FILES>(), f => f.Fname.EndsWith("old.doc"));
            Assert.Contains(App.Bad_Files_Info.Cast<Bad_FILES>(), f => f.Fname == locked);
            Assert.Contains(App.Bad_Files_Info.Cast<Bad_FILES>(), f => f.Fname.EndsWith("broken.xls"));
            foreach (var file in Directory.GetFiles(folder))   // none is still held open by the search
                File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
            Assert.Empty(Directory.GetFiles(temp));   // nor is a copy of one left behind
        }

        // A PDF whose text comes out a glyph to a line is searched with its line breaks taken out and its blanks kept.
        [Fact]
        public void A_phrase_is_found_in_a_pdf_written_a_glyph_to_a_line()
        {
            var folder = Phone.Folder("glyphs");
            // 14 TL sets a 14-point line step. Each character, blanks included, gets its own Tj
            // and then a T*, so every glyph starts a new line.
            WritePdf(Path.Combine(folder, "glyphs.pdf"), "14 TL " + string.Concat(("the " + Term + " hops").Select(c => "(" + c + ") Tj T* ")));

            var phone = new Phone();
            phone.Start(folder, "Cbox9");
            Assert.Contains(Phone.Rows(phone.Search("\"" + Term + " hops\"")), h => h.Contains("glyphs.pdf"));
        }

        static void WriteXls(string path)
        {
            var book = new HSSFWorkbook();
            book.CreateSheet("First").CreateRow(0).CreateCell(0).SetCellValue("nothing here");
            // The term is only on the second sheet, at row 3 and column 2, so a hit needs every
            // sheet to be read.
            book.CreateSheet("Second").CreateRow(3).CreateCell(2).SetCellValue("a " + Term + " in a cell");
            using var file = File.Create(path);
            book.Write(file);
        }

        // One page showing the term (or the given text operators) in Helvetica, written object by object with its
        // cross-reference table.
        static void WritePdf(string path, string shown = "(a " + Term + " on paper) Tj")
        {
            var content = "BT /F1 12 Tf 72 700 Td " + shown + " ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            // Each offset is taken before its object is appended, so it points at that object's "N
            // 0 obj" line.
            var offsets = objects.Select((o, i) => { var at = pdf.Length; pdf.Append($"{i + 1} 0 obj\n{o}\nendobj\n"); return at; }).ToList();
            var xref = pdf.Length;
            // Entry 0 is the free head. With 5 objects the table starts "0 6" and /Size is 6.
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(at => pdf.Append($"{at:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            // /Length and the offsets count chars, which equal bytes only because the text is
            // ASCII.
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
        }

        // A text atom (record type 0x0FA0) holding the term in UTF-16, as PowerPoint 97-2003 keeps a slide's text.
        static void WritePpt(string path)
        {
            var text = Encoding.Unicode.GetBytes("a " + Term + " in a deck");
            // The record starts with two zero bytes, then type 0x0FA0 low byte first, then the
            // text's byte length. Its 18 chars in UTF-16 give 36.
            File.WriteAllBytes(path, new byte[] { 0, 0, 0xA0, 0x0F }.Concat(BitConverter.GetBytes(text.Length)).Concat(text).Concat(new byte[8]).ToArray());
        }

        static void WriteDocx(string path)
        {
            using var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
            doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("a " + Term + " in a letter")))));
        }

        static void WritePptx(string path)
        {
            using var ppt = PresentationDocument.Create(path, DocumentFormat.OpenXml.PresentationDocumentType.Presentation);
            var presentation = ppt.AddPresentationPart();
            var slide = presentation.AddNewPart<SlidePart>();
            slide.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(new P.TextBody(
                new A.BodyProperties(), new A.Paragraph(new A.Run(new A.Text("a " + Term + " on a slide"))))))));
            // Slide ids start at 256 in PresentationML.
            presentation.Presentation = new P.Presentation(new P.SlideIdList(new P.SlideId { Id = 256, RelationshipId = presentation.GetIdOfPart(slide) }));
        }
    }
}
