/*
 * Checks term validation and matching without any page. validate returns an empty string for a
 * good term and the error text otherwise, and Search_a_File reports each hit through App's static
 * fields. Matching reads App switches set before the call: Cbox4_Status for case, Cbox16_Status
 * for blanks inside phrases, and Wildcard_lenght for the star. Tests change these switches, and
 * the constructor resets them for the next test.
 */
using FindWiz;
using Xunit;

namespace FindWiz.Tests
{
    // The search rules of the guide (Documentation_for_Search_Term), through the parser and Universal_Searcher.
    [Collection("App")]
    public class SearchTests
    {
        public SearchTests()
        {
            // xUnit runs the constructor before every test, so a switch changed by one test never
            // leaks into the next: case-insensitive, blanks ignored, and the star allowing up to
            // 10 characters.
            App.Cbox4_Status = false;
            App.Cbox16_Status = true;
            App.Wildcard_lenght = 10;
            App.validate_AD_HOC = false;
            App.search_called_from_scan_a_file = false;
        }

        // Validates the term as ItemsPage does, then searches the text as HitsRunningTotals does.
        static bool Find(string term, string text)
        {
            // Validation must pass first, because the searcher works on the terms the validator
            // has parsed into App.
            Assert.Equal("", new parse_and_validate_search_term().validate(term));
            // When matching is not case-sensitive the text is lowered here, and Report still
            // matches, as the case test shows.
            return new Universal_Searcher().Search_a_File(App.Cbox4_Status ? text : text.ToLower(), 0);
        }

        static string Error(string term) => new parse_and_validate_search_term().validate(term);

        [Fact]
        public void A_word_is_found_where_it_stands()
        {
            Assert.True(Find("report", "The annual report is due"));
            // report starts after "The annual ", which is 4 + 7 = 11 characters, and is 6 long. It
            // is term 1.
            Assert.Equal((11, 6, 1, "report"), (App.last_loc, App.last_lenght, App.last_term_used, App.Last_Search_Term_Used));
            Assert.False(Find("budget", "The annual report is due"));
        }

        [Fact]
        public void Case_counts_only_when_case_sensitive_is_on()
        {
            Assert.True(Find("Report", "the report, the REPORT"));
            Assert.Equal(4, App.last_loc);

            App.Cbox4_Status = true;
            Assert.True(Find("REPORT", "the report, the REPORT"));
            // Case-sensitive, the lowercase report at 4 is skipped, and REPORT sits at 4 + 6 + 2 +
            // 4 = 16.
            Assert.Equal(16, App.last_loc);
            Assert.False(Find("Report", "the report, the REPORT"));
        }

        [Fact]
        public void A_phrase_is_matched_whole_and_blanks_are_ignored_when_asked()
        {
            Assert.True(Find("\"add the facility\"", "we addthe  facility now"));
            // The hit spans "addthe  facility", which is 6 + 2 + 8 = 16 characters from position
            // 3, even though the blanks differ from the phrase.
            Assert.Equal((3, 16), (App.last_loc, App.last_lenght));
            Assert.False(Find("\"add the facility\"", "we add the building"));

            App.Cbox16_Status = false;
            Assert.False(Find("\"add the facility\"", "we addthe  facility now"));
            Assert.True(Find("\"add the facility\"", "to add the facility"));
            Assert.Equal((3, 16), (App.last_loc, App.last_lenght));

            // Blanks before the first term are not part of it.
            Assert.True(Find("  fox \"big dog\"", "a big dog and a fox"));
            // "a big dog and a " is 16 characters, so fox is found at 16 without the leading
            // blanks counting.
            Assert.Equal((16, 3), (App.last_loc, App.last_lenght));
        }

        [Fact]
        public void Question_mark_is_exactly_one_character()
        {
            Assert.True(Find("M??e", "a mime"));
            Assert.Equal((2, 4), (App.last_loc, App.last_lenght));
            // "mobile" has too many letters between m and e, and "mie" too few, so neither fits
            // exactly two.
            Assert.False(Find("M??e", "a mobile, a mie"));
        }

        [Fact]
        public void Star_stands_for_one_to_Wildcard_lenght_characters()
        {
            App.Wildcard_lenght = 3;
            Assert.True(Find("ce*d", "cellared, ceased"));
            // With a limit of 3, "cellared" needs 5 characters for the star and fails. "ceased"
            // needs 3 and matches at 10, 6 long.
            Assert.Equal((10, 6), (App.last_loc, App.last_lenght));
            Assert.False(Find("ce*d", "cellared, ced"));

            // An escaped star is an ordinary character.
            Assert.True(Find("a\\*b", "a+b a*b"));
            // The escaped star matches only a literal star, so a+b is skipped and a*b at 4 is the
            // hit.
            Assert.Equal((4, 3), (App.last_loc, App.last_lenght));
        }

        [Fact]
        public void Two_terms_need_both_and_or_needs_either()
        {
            Assert.True(Find("beta alpha", "alpha then beta"));
            // The first term's hit fills last_loc and the second term's hit fills t2_last_loc.
            // Here beta is at 11 and alpha is at 0.
            Assert.Equal((11, 4, 1, "beta"), (App.last_loc, App.last_lenght, App.last_term_used, App.Last_Search_Term_Used));
            Assert.Equal((0, 5), (App.t2_last_loc, App.t2_last_lenght));
            Assert.False(Find("beta alpha", "alpha alone"));

            Assert.True(Find("beta or alpha", "alpha alone"));
            // With or, the hit found is alpha, which is term 2.
            Assert.Equal((0, 5, 2, "alpha"), (App.last_loc, App.last_lenght, App.last_term_used, App.Last_Search_Term_Used));
            Assert.False(Find("beta or alpha", "gamma alone"));
        }

        [Fact]
        public void A_negative_term_in_the_text_means_no_hit()
        {
            Assert.False(Find("alpha -beta", "alpha and later beta"));
            Assert.True(Find("-beta alpha", "alpha alone"));
            // The negative term still counts as term 1, so alpha is reported as term 2.
            Assert.Equal((0, 5, 2), (App.last_loc, App.last_lenght, App.last_term_used));
        }

        [Fact]
        public void Hits_are_counted_as_Count_The_Hits_does()
        {
            string text = "one alpha, two alpha, beta, alpha";
            Assert.True(Find("beta or alpha", text));

            App.search_called_from_scan_a_file = true;
            // Scanning a file repeats only the term recorded by the first search. The expected 3
            // is the count of alpha, not of beta.
            App.scan_a_file_term_to_use = App.last_term_used;
            var searcher = new Universal_Searcher();
            int hits = 0, loc = 0;
            while (searcher.Search_a_File(text, loc))
            {
                hits++;
                // Restarting after the end of each hit moves the scan forward; restarting at
                // last_loc would find the same hit again forever.
                loc = App.last_loc + App.last_lenght;
            }
            Assert.Equal(3, hits);
        }

        [Fact]
        public void A_missing_term_is_refused()
        {
            Assert.Equal("You must enter a search term", Error("   "));
        }

        [Fact]
        public void Badly_quoted_or_short_terms_are_refused()
        {
            Assert.Equal("has no closing quote", Error("\"open phrase"));
            // An empty or one-character phrase is refused, just like a one-character word.
            Assert.Equal("contains a null string or is less than 2 positions", Error("\"a\""));
            Assert.Equal("is less than 2 positions long.", Error("a"));
            Assert.StartsWith("You cannot type more than one contiguous double quote", Error("a\"\"b"));
        }

        [Fact]
        public void Bad_combinations_of_terms_are_refused()
        {
            Assert.Equal("You cannot enter more than two terms.", Error("one two three"));
            Assert.Equal("You cannot enter more than one negative term.", Error("-one -two"));
            Assert.Equal("You cannot enter an \"or\" if you have a negative term.", Error("one or -two"));
            Assert.Equal("You cannot enter a negative term if it's the only term.", Error("-one"));
        }

        [Fact]
        public void Misplaced_wildcards_and_escapes_are_refused()
        {
            Assert.Equal("You cannot enter a \"*\" modifier in a phrase", Error("\"ab*c d\""));
            Assert.Equal("You cannot enter more than one \"*\" in a term.", Error("a*b*c"));
            Assert.Equal("You cannot enter more than five \"?\"s in a term.", Error("a??????b"));
            Assert.Equal("You cannot enter a \"?\" replacement modifier in the first position of a term.", Error("?ab"));
            // A term cannot end in a star, which would leave nothing after the wildcard.
            Assert.StartsWith("You cannot have a \"*\" or \"?\" modifier or a blank", Error("ab*"));
            Assert.StartsWith("You cannot enter a backslash", Error("a\\bc"));
        }
    }
}
