/*
 * Drives FindWiz's search end to end through the Phone helper. Each test writes files into a fresh
 * storage folder, starts the app with chosen option check boxes, runs a search and reads the hits
 * list's rows back as text. Write and Zip build the input files, Row picks the one row for a file
 * name, and On finds named views on the hits page. The tests change shared static state:
 * App.Premium_Is_Purchased, App.Bad_Files_Info and the Host dialog list. The App collection groups
 * them with the other tests that touch that state.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace FindWiz.Tests
{
    // The hits list (HitsRunningTotals): the search over the text formats, its options, pausing it, and its menu.
    [Collection("App")]
    public class HitsListTests
    {
        readonly Phone phone = new Phone();

        /// <summary>
        /// Creates any missing parent folders first, so a name such as "sub/deep.txt" lands in a
        /// subfolder; returns the full path so tests can compare it with the paths the app reports.
        /// </summary>
        static string Write(string folder, string name, string text)
        {
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        // odt, ods and epub are zips of XML and XHTML parts.
        static void Zip(string path, params (string name, string text)[] parts)
        {
            // Create mode builds a new archive; the using declaration disposes it when the method
            // ends, and disposal writes the archive out so it can be read as a zip.
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            // Each part becomes one entry, written through a StreamWriter whose disposal flushes
            // the text into that entry before the next entry is created.
            foreach (var (name, text) in parts)
                using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(text);
        }

        /// <summary>
        /// Fails unless exactly one row contains ") " followed by the name, so a file that is
        /// missing and a file listed twice both break the test.
        /// </summary>
        static string Row(System.Collections.Generic.List<string> rows, string name) => Assert.Single(rows, r => r.Contains(") " + name));

        static T On<T>(HitsRunningTotals hits, string name) where T : Element => hits.FindByName<T>(name);

        [Fact]
        public void Search_finds_the_term_in_txt_rtf_html_htm_odt_ods_and_epub_and_the_free_version_stops_at_5_files()
        {
            // Seven files cover seven formats, each holding "fox": txt, rtf, html, htm, odt, ods,
            // and an epub one folder down.
            var folder = Phone.Folder("formats");
            // 150 repetitions of "a fox, " give 150 matches, more than the 100 the row is expected
            // to report.
            Write(folder, "notes.txt", string.Concat(Enumerable.Repeat("a fox, ", 150)));
            Write(folder, "letter.rtf", @"{\rtf1\ansi{\fonttbl\f0 Arial;}\f0 The rtf fox is here.\par}");
            Write(folder, "page.html", "<html><body><p>An html <b>fox</b> here</p></body></html>");
            Write(folder, "page2.htm", "<html><body><p>Two htm fox and fox</p></body></html>");
            Zip(Path.Combine(folder, "text.odt"), ("mimetype", "application/vnd.oasis.opendocument.text"),
                ("content.xml", "<office:document-content xmlns:office=\"o\" xmlns:text=\"t\"><text:p>An odt fox paragraph</text:p></office:document-content>"));
            Zip(Path.Combine(folder, "sheet.ods"), ("mimetype", "application/vnd.oasis.opendocument.spreadsheet"),
                ("content.xml", "<office:document-content xmlns:office=\"o\" xmlns:text=\"t\"><text:p>An ods fox cell</text:p></office:document-content>"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            // The epub sits in a subfolder, so it is found only because Cbox1 is among the options
            // passed to Start.
            Zip(Path.Combine(folder, "sub", "book.epub"), ("mimetype", "application/epub+zip"),
                ("OEBPS/chapter.xhtml", "<html><body><p>An epub fox chapter</p></body></html>"));
            // txt, rtf, html+htm, odt, ods, epub; with subfolders
            phone.Start(folder, "Cbox2", "Cbox8", "Cbox15", "Cbox11", "Cbox12", "Cbox10", "Cbox1");
            // Paid before the search, so the five-file limit cannot cut the seven results short.
            Phone.Paid();

            // A file another app holds locked is set aside as a bad file; the search goes on.
            var locked = Write(folder, "locked.txt", "a locked fox");
            System.Collections.Generic.List<string> rows;
            // FileShare.None keeps the file opened exclusively for as long as the search runs
            // inside this using block; the bad-file list is expected to hold it afterwards.
            using (File.Open(locked, FileMode.Open, FileAccess.Read, FileShare.None)) rows = Phone.Rows(phone.Search("fox"));

            // Seven rows, one per format file; locked.txt adds none, because it is expected in the
            // bad-file list checked next.
            Assert.Equal(7, rows.Count);
            Assert.Contains(App.Bad_Files_Info.Cast<Bad_FILES>(), f => f.Fname == locked);
            Assert.StartsWith("D1 ", Row(rows, "notes.txt"));
            Assert.Contains("Term: fox  Hits: 100 a ", Row(rows, "notes.txt"));   // capped at Max_Hits_In_A_File
            Assert.EndsWith("Hits: 1 The rtf fox is here.", Row(rows, "letter.rtf"));
            Assert.EndsWith("Hits: 1 An html fox here", Row(rows, "page.html"));
            // Two foxes in one file make a single row with Hits: 2, not two rows.
            Assert.EndsWith("Hits: 2 Two htm fox and fox", Row(rows, "page2.htm"));
            Assert.EndsWith("Hits: 1 An odt fox paragraph", Row(rows, "text.odt"));
            Assert.EndsWith("Hits: 1 An ods fox cell", Row(rows, "sheet.ods"));
            Assert.EndsWith("Hits: 1 An epub fox chapter", Row(rows, "book.epub"));

            // Unpaid, the same search stops at the fifth file with hits and says so.
            phone.Tap("New_Search_button");
            App.Premium_Is_Purchased = false;
            var free = phone.Search("fox");
            // Seven files have hits, so exactly 5 rows show the cap rather than too few matches.
            Assert.Equal(5, Phone.Rows(free).Count);
            // Single also fails if any other dialog was raised on the way.
            Assert.Equal("5 Hit Limit Reached for the Free Version:", Host.Dialogs.Single().Title);
        }

        [Fact]
        public void Case_sensitive_search_without_subfolders_also_finds_the_term_in_file_names()
        {
            var folder = Phone.Folder("options");
            Write(folder, "mixed.txt", "fox, Fox and FOX");
            Write(folder, "lower.txt", "only a fox");
            Write(folder, "Fox-notes.txt", "no such animal");
            Write(folder, "fox-list.txt", "nothing either");
            Write(folder, "sub/deep.txt", "a Fox below");
            phone.Start(folder, "Cbox2", "Cbox4", "Cbox18");   // txt, case sensitive, file names; subfolders off
            Phone.Paid();

            var hits = phone.Search("Fox");
            var rows = Phone.Rows(hits);

            // Two rows: mixed.txt by its content and Fox-notes.txt by its name. lower.txt and
            // fox-list.txt differ in case, and sub/deep.txt is left out with subfolders off.
            Assert.Equal(2, rows.Count);
            // The row shows the whole line, although only the middle word matches the case.
            Assert.EndsWith("Hits: 1 fox, Fox and FOX", Row(rows, "mixed.txt"));
            // A hit in the name shows the name split around it.
            var label = On<Grid>(hits, "Hits_grid").Children.OfType<Label>().Single(l => l.FormattedText.ToString().Contains("-notes.txt"));
            // After the first two spans, the name is split into three parts: the text before the
            // hit, the hit and the rest. The first part is empty here because "Fox" starts the
            // name.
            Assert.Equal(new[] { "", "Fox", "-notes.txt" }, label.FormattedText.Spans.Skip(2).Take(3).Select(s => s.Text));
        }

        [Fact]
        public void Search_All_Drives_at_once_lists_the_hits_of_each_known_drive_once()
        {
            var first = Phone.Folder("drive1");
            // A folder outside /storage/emulated/0 takes the place of an SD card; the GUID keeps
            // runs apart.
            var second = Directory.CreateDirectory("/storage/card-" + System.Guid.NewGuid().ToString("N")).FullName;   // an SD card
            Write(first, "one.txt", "a fox on the phone");
            Write(second, "two.txt", "a fox on the card");
            // Drive01 and Drive02 register the two drives; the D1 and D2 tags asserted below
            // follow this numbering.
            Preferences.Set("Drive01", first);
            Preferences.Set("Drive02", second);
            phone.Start(first, "Cbox2", "Cbox1");
            Phone.Paid();
            phone.Tap("Search_All_Drives");

            var rows = Phone.Rows(phone.Search("fox"));

            // One row per file, although the start folder is also registered as Drive01.
            Assert.Equal(2, rows.Count);
            Assert.StartsWith("D1 ", Row(rows, "one.txt"));
            Assert.StartsWith("D2 ", Row(rows, "two.txt"));
        }

        [Fact]
        public void Pause_stops_the_search_where_it_is_a_hit_opens_only_while_paused_and_New_Search_goes_back()
        {
            var folder = Phone.Folder("pause");
            // file00, file10 and file20 hold "fox" (i % 10 == 0) and the other 27 hold "dog",
            // which gives the 3 hits expected at the end.
            for (int i = 0; i < 30; i++) Write(folder, $"file{i:D2}.txt", i % 10 == 0 ? "a fox" : "a dog");
            phone.Start(folder, "Cbox2");
            phone.View<Entry>("Search_Term").Text = "fox";
            ((IButtonController)phone.View<Button>("Start_Search")).SendClicked();
            HitsRunningTotals hits = null;
            Label tracker = null;
            // Waits until the hits page is on top, one row has appeared and the tracker has left
            // its blank start. Only then is the search known to be mid-run.
            Assert.True(phone.Loop.Pump(() => (hits = phone.Top as HitsRunningTotals) != null
                && On<Grid>(hits, "Hits_grid").Children.Count == 1 && (tracker = On<Label>(hits, "Hits_Tracker_Count")).Text != " "));

            // While it runs, a hit does not open.
            var row = On<Grid>(hits, "Hits_grid").Children.OfType<Label>().Single();
            Host.Tap(row);
            Assert.True(phone.Loop.Pump(() => Host.Dialogs.Count == 1));
            Assert.Equal("Sorry...", Host.Dialogs.Single().Title);
            // The dialog has to be answered, or it stays in Host.Dialogs and breaks the later
            // Single checks.
            Host.Dialogs.Single().Answer(true);

            ((IButtonController)On<Button>(hits, "Pause_button")).SendClicked();
            // With a condition that never holds, Pump only runs the loop for 600 ms, which gives a
            // running search time to move on.
            phone.Loop.Pump(() => false, 600);
            var paused = tracker.Text;
            // Fewer than 30 files searched shows the pause caught the search mid-run.
            Assert.DoesNotContain("Searched: 30", paused);
            Assert.Contains("Resume", On<Button>(hits, "Pause_button").Text);
            Assert.True(On<Button>(hits, "New_Search_button").IsVisible);
            phone.Loop.Pump(() => false, 600);
            // Another 600 ms leave the tracker text unchanged, which shows the search is held, not
            // just slow.
            Assert.Equal(paused, tracker.Text);

            // The same row that was refused while running now opens Scan a File.
            Host.Tap(row);
            Assert.True(phone.Loop.Pump(() => phone.Top is Scan_A_File));
            Host.Back();
            Assert.True(phone.Loop.Pump(() => phone.Top == hits));

            ((IButtonController)On<Button>(hits, "Pause_button")).SendClicked();
            // A second press resumes the search; End_Search_label becoming visible marks its end
            // with all 30 files searched.
            Assert.True(phone.Loop.Pump(() => On<Button>(hits, "End_Search_label").IsVisible));
            Assert.Equal("Files Located: 30   Files Searched: 30    Hits Found: 3", tracker.Text);

            phone.Tap("New_Search_button");
            // New Search returns to the search screen.
            Assert.IsType<FindWiz.Views.ItemsPage>(phone.Top);
        }

        [Fact]
        public void The_menu_shows_the_folder_speaks_the_result_and_shows_the_large_file_notice_on_the_next_search()
        {
            var folder = Phone.Folder("menu");
            // 110 KB of filler before the term make the file large, with a single hit at its end.
            Write(folder, "big.txt", new string('x', 110 * 1024) + " fox");
            phone.Start(folder, "Cbox2");
            // Cleared so only speech from this test is counted.
            TextToSpeech.Spoken.Clear();

            bool Searched(out bool notice)
            {
                bool seen = false;
                var hits = phone.Opens<HitsRunningTotals>("Start_Search");
                // The notice may show and hide again during the run, so it is sampled on every
                // pump and ORed into seen rather than read once at the end.
                Assert.True(phone.Loop.Pump(() => { seen |= On<Label>(hits, "Large_File_Notice").IsVisible; return On<Button>(hits, "End_Search_label").IsVisible; }));
                notice = seen;
                return On<Label>(hits, "Current_Display_Folder").IsVisible;
            }

            phone.View<Entry>("Search_Term").Text = "fox";
            // With the menu untouched, the folder label stays hidden, no notice appears and
            // nothing is spoken.
            Assert.False(Searched(out var notice));
            Assert.False(notice);
            Assert.Empty(TextToSpeech.Spoken);

            phone.Tap("TB_1");   // show the folder being searched
            phone.Tap("TB_3");   // speak "Search is finished"
            phone.Tap("TB_4");   // display the Large File Notice
            // The three toggles are expected to apply to the next search, started from the screen
            // New Search returns to.
            phone.Tap("New_Search_button");
            Assert.True(Searched(out notice));
            Assert.True(notice);
            Assert.Equal("The Search Is Finished. 1 hit was found.", TextToSpeech.Spoken.Single());
        }

        [Fact]
        public void The_hits_are_exported_to_a_CSV_file_in_the_premium_version_only_asking_before_overwriting()
        {
            var folder = Phone.Folder("csv");
            // The quotes in the text exercise CSV escaping, and the file has two hits.
            var file = Write(folder, "quote.txt", "he said \"fox\" twice: fox");
            var csv = "/storage/emulated/0/FindWiz_Hits.csv";
            // Deleted first, so a file left by an earlier run cannot satisfy the existence checks.
            File.Delete(csv);
            phone.Start(folder, "Cbox2");
            // The search itself runs unpaid; only the export is gated.
            phone.Search("fox");

            phone.Tap("TB_5");
            Assert.Equal("PREMIUM FEATURE ONLY:", Host.Dialogs.Single().Title);
            Host.Dialogs.Single().Answer(true);
            // Refusing the premium dialog writes nothing.
            Assert.False(File.Exists(csv));

            Phone.Paid();
            phone.Tap("TB_5");
            Assert.Equal(("The following CSV file has been created: ", csv), (Host.Dialogs.Last().Title, Host.Dialogs.Last().Message));
            // Text fields are quoted and their inner quotes doubled, so "fox" in the context
            // becomes ""fox""; the hit count 2 stays unquoted.
            Assert.Equal("Hit_No,File_Path,Search_Term,Number_Of_Hits,Context\n" +
                $"(Hit #1) ,\"{file}\",\"fox\",2,\"he said \"\"fox\"\" twice: fox\"\n", File.ReadAllText(csv));

            // Other content is written, so that an overwrite can be detected.
            File.WriteAllText(csv, "mine");
            phone.Tap("TB_5");
            Assert.Equal("Caution...", Host.Dialogs.Last().Title);
            // Answering no keeps the existing file.
            Host.Dialogs.Last().Answer(false);
            phone.Loop.Pump();
            Assert.Equal("mine", File.ReadAllText(csv));
            phone.Tap("TB_5");
            // Answering yes overwrites it with a fresh export.
            Host.Dialogs.Last().Answer(true);
            phone.Loop.Pump();
            Assert.StartsWith("Hit_No,", File.ReadAllText(csv));
        }
    }
}
