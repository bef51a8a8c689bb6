/*
 * Tests the Scan a File page that a tapped hit opens. Open writes one story.txt, searches it for
 * "fox" and taps its row; Reopen taps that row again after Back. Text, Current and Highlighted
 * read the heading labels and the spans of the text rows. Press taps and waits for the page's
 * loading dialog and popup to close, and Nav clicks and pumps briefly. AdHoc types a term and
 * presses Continue.
 */
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace FindWiz.Tests
{
    // Scan a File: a tapped hit of the hits list opened on its file, paged through, searched again AD-HOC, launched.
    [Collection("App")]
    public class ScanAFileTests
    {
        readonly Phone phone = new Phone();
        /// <summary>
        /// Kept from Open, so Reopen can tap the same hits list and tests can compare against the
        /// file path.
        /// </summary>
        HitsRunningTotals hits;
        string file;

        // Searches a folder holding this one text file for "fox" and taps its hit.
        void Open(string text)
        {
            var folder = Phone.Folder("scan");
            file = Path.Combine(folder, "story.txt");
            File.WriteAllText(file, text);
            phone.Start(folder, "Cbox2");
            hits = phone.Search("fox");
            Reopen();
        }

        void Reopen()
        {
            // The folder holds one file, so the list has exactly one row.
            Host.Tap(hits.FindByName<Grid>("Hits_grid").Children.OfType<Label>().Single());
            Assert.True(phone.Loop.Pump(() => phone.Top is Scan_A_File));
        }

        string Text(string name) => phone.View<Label>(name).FormattedText.ToString();

        // The current hit is shown on black: its text and colour (LawnGreen: the original term; Yellow: the AD-HOC term).
        (string, Color) Current() => phone.View<Grid>("Text_grid").Children.OfType<Label>()
            .SelectMany(l => l.FormattedText.Spans).Where(s => s.BackgroundColor == Color.Black).Select(s => (s.Text, s.TextColor)).Single();

        /// <summary>
        /// Every span on a non-white background, current or not, joined by spaces. With one word
        /// per hit, its word count is the number of hits highlighted.
        /// </summary>
        string Highlighted() => string.Join(" ", phone.View<Grid>("Text_grid").Children.OfType<Label>().SelectMany(l => l.FormattedText.Spans)
            .Where(s => s.BackgroundColor != Color.White).Select(s => s.Text));

        // Taps and waits out the page's "Please Wait" (its loading dialog and waiting popup).
        void Press(string what)
        {
            phone.Tap(what);
            // Both have to be clear, since the loading dialog and the popup close separately.
            Assert.True(phone.Loop.Pump(() => Acr.UserDialogs.UserDialogs.LoadingTitle == null && Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0));
        }

        // Next, Previous, Goto and the Nav toggle answer at once.
        void Nav(string name)
        {
            ((IButtonController)phone.View<VisualElement>(name)).SendClicked();
            // A 20 ms idle is enough, since these buttons act at once.
            phone.Loop.Pump(idleMs: 20);
        }

        void AdHoc(string term)
        {
            phone.View<Entry>("Search_Term").Text = term;
            Press("Continue");
        }

        [Fact]
        public void A_hit_opens_its_file_where_Next_and_Previous_wrap_Goto_rows_and_the_orange_bar_jump_and_Back_returns()
        {
            // Hits at 4 and 49 share the first row of 1000 characters; the hit at 3007 gets a row of its own.
            Open("the fox" + new string(' ', 40) + "a fox" + new string('.', 2950) + "last fox.");
            // The heading is padded, hence Trim.
            Assert.Equal("Hit 1 of 3", Text("Hit_Heading2").Trim());
            // The first hit, at character 4, shows as 0 %.
            Assert.Equal("Loc.:\n0 %", Text("Hit_Heading3"));
            Assert.Equal("File Path: " + file + " Original Term:  fox ", Text("Screen_File_Path"));

            Nav("Next_Hit_button");
            Nav("Next_Hit_button");
            // The last fox starts at character 3007 of a 3011-character text.
            Assert.Equal(("Hit 3 of 3", "Loc.:\n99 %"), (Text("Hit_Heading2").Trim(), Text("Hit_Heading3")));
            Nav("Next_Hit_button");
            // Next after the last hit wraps to the first, and Previous before the first goes to
            // the last.
            Assert.Equal("Hit 1 of 3", Text("Hit_Heading2").Trim());
            Nav("Previous_Hit_button");
            Assert.Equal("Hit 3 of 3", Text("Hit_Heading2").Trim());

            phone.View<Entry>("Goto_Hit_entry").Text = "2";
            Nav("Goto_Hit_button");
            Assert.Equal("Hit 2 of 3", Text("Hit_Heading2").Trim());
            phone.View<Entry>("Goto_Hit_entry").Text = "4";
            Nav("Goto_Hit_button");
            // 4 is outside 1 to 3, so it is refused with this message.
            Assert.Equal("The hit number must be 1 to 3", Host.Dialogs.Single().Message);
            Host.Dialogs.Single().Answer(true);

            var rows = phone.View<Grid>("Text_grid").Children.OfType<Label>().ToList();
            // Two rows: hits 1 and 2 share the first row of 1000 characters, and hit 3 is in the
            // second.
            Assert.Equal(2, rows.Count);
            Host.Tap(rows[1]);
            Assert.Equal(("Hit 3 of 3", ("fox", Color.LawnGreen)), (Text("Hit_Heading2").Trim(), Current()));
            Host.Tap(rows[0]);
            Assert.Equal("Hit 1 of 3", Text("Hit_Heading2").Trim());

            // The bar is 150 high: a touch at 60 is at hit 3 * 60 / 150 = hit #2.
            phone.View<SkiaSharp.Views.Forms.SKCanvasView>("Vertical_Slider_canvasView").SendTouch(new SkiaSharp.SKPoint(5, 60));
            Assert.Equal("Hit 2 of 3", Text("Hit_Heading2").Trim());

            phone.Back();
            Assert.Same(hits, phone.Top);
        }

        [Fact]
        public void A_file_with_more_hits_than_the_limit_highlights_as_many_hits_as_its_heading_counts()
        {
            // 101 foxes, yet the heading stops at 100 and exactly 100 words are highlighted.
            Open(string.Join(" ", Enumerable.Repeat("fox", 101)));
            Assert.Equal("Hit 1 of 100", Text("Hit_Heading2").Trim());
            Assert.Equal(100, Highlighted().Split(' ').Length);
        }

        [Fact]
        public void Launch_an_App_is_premium_and_then_copies_the_term_and_opens_the_file()
        {
            Open("a fox");
            // Unpaid, the launch image raises the premium dialog and opens nothing.
            phone.Tap("launch_an_app_Slim.png");
            Assert.Equal("PREMIUM FEATURE ONLY:", Host.Dialogs.Single().Title);
            Host.Dialogs.Single().Answer(true);
            phone.Loop.Pump();
            Assert.DoesNotContain(file, Launcher.Opened);

            Phone.Paid();
            phone.Tap("launch_an_app_Slim.png");
            // Paid, the term goes to the clipboard and the file goes to the launcher.
            Assert.Equal(("fox", file), (Clipboard.Copied.Last(), Launcher.Opened.Last()));
        }

        [Fact]
        public void An_AD_HOC_term_adds_its_hits_in_file_order_the_Nav_toggle_filters_them_and_AD_HOC_again_restores()
        {
            Open("The quick brown fox jumps over the lazy dog. Another fox here, and a dog there.");
            phone.Tap("AD_HOC_Search");
            AdHoc("dog");

            Assert.Equal("Hit 1 of 4", Text("Hit_Heading2").Trim());
            Assert.EndsWith(" Original Term:  fox  (2)   AD-HOC Term:  dog  (2) ", Text("Screen_File_Path"));
            // Records the current hit, then steps on, four times over; the fourth Next wraps back
            // to hit 1. The hits alternate in file order, fox in green and dog in yellow.
            var order = Enumerable.Range(0, 4).Select(_ => { var c = Current(); Nav("Next_Hit_button"); return c; }).ToList();
            Assert.Equal(new[] { ("fox", Color.LawnGreen), ("dog", Color.Yellow), ("fox", Color.LawnGreen), ("dog", Color.Yellow) }, order);

            Nav("AD_HOC_Switch");   // original hits only
            // From hit 1 with original hits only, Next skips the dog at 2 and lands on the fox at
            // 3.
            Nav("Next_Hit_button");
            Assert.Equal("Hit 3 of 4", Text("Hit_Heading2").Trim());
            Nav("AD_HOC_Switch");   // AD-HOC hits only
            // From 3 with AD-HOC hits only, Next reaches the dog at 4, then wraps to the dog at 2.
            // With both shown, Next from 2 reaches 3.
            Nav("Next_Hit_button");
            Assert.Equal("Hit 4 of 4", Text("Hit_Heading2").Trim());
            Nav("Next_Hit_button");
            Assert.Equal("Hit 2 of 4", Text("Hit_Heading2").Trim());
            Nav("AD_HOC_Switch");   // both
            Nav("Next_Hit_button");
            Assert.Equal("Hit 3 of 4", Text("Hit_Heading2").Trim());

            // A second press of AD-HOC Search drops the AD-HOC term, leaving only the two foxes.
            Press("AD_HOC_Search");
            Assert.Equal("Hit 1 of 2", Text("Hit_Heading2").Trim());
            Assert.Equal("fox fox", Highlighted());
        }

        [Fact]
        public void An_AD_HOC_term_of_two_words_overlapping_the_original_or_without_hits_is_refused_and_Cancel_keeps_the_original()
        {
            Open("The quick brown fox jumps over the lazy dog. Another fox here.");
            void Refused(string term, string message)
            {
                AdHoc(term);
                Assert.Equal(message, Host.Dialogs.Single().Message);
                Host.Dialogs.Single().Answer(true);
            }

            phone.Tap("AD_HOC_Search");
            phone.View<Entry>("Search_Term").Text = "lazy  ";   // a doubled space is made one
            Assert.Equal("lazy ", phone.View<Entry>("Search_Term").Text);
            // Two unquoted words count as two terms and are refused.
            Refused("lazy dog", "You can only use one term for an AD-HOC search.");
            // "ox" lies inside both foxes, so it overlaps in 2 locations. The quoted phrase is
            // taken as one term and contains one fox.
            Refused("ox", "This AD-HOC search term overlaps the positions of the Original search term in 2 locations. Please type another term.");
            Refused("\"brown fox jumps\"", "This AD-HOC search term overlaps the positions of the Original search term in 1 location. Please type another term.");
            // Cancel closes the AD-HOC entry with no term applied.
            Press("Cancel");
            // The refused terms left the original search as it was, for the next file opened too.
            phone.Back();
            // Reopening the same hit shows only the two original hits.
            Reopen();
            Assert.Equal(("Hit 1 of 2", "fox fox"), (Text("Hit_Heading2").Trim(), Highlighted()));

            phone.Tap("AD_HOC_Search");
            // A term without hits in the file is refused too, and Cancel again leaves the two
            // foxes.
            Refused("zebra", "This Search Term has no hits in this file.");
            Press("Cancel");
            Assert.Equal(("Hit 1 of 2", "fox fox"), (Text("Hit_Heading2").Trim(), Highlighted()));
        }
    }
}
