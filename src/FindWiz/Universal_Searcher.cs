using System;
namespace FindWiz
{
	// Finds the search terms that parse_and_validate_search_term left in App, in a text
	// (the callers lower-case the text when the search is not case sensitive).
	// "\x05" in a term is "?" (exactly one character), "\x06" is "*" (1 to App.Wildcard_lenght characters).
	class Universal_Searcher
	{
		/// <summary>
		/// Length of the last hit from find_a_term, or 0 when there was none. Each caller reads it
		/// right after its call, before the next call overwrites it.
		/// </summary>
		int found_lenght = 0;

		public bool Search_a_File(String text, int start)
		{
			// -1 means the term was not found or not searched. The nearest-hit choice below relies
			// on that.
			int loc1 = -1, len1 = 0, loc2 = -1, len2 = 0;

			if (App.search_called_from_scan_a_file == true)
			{
				// Scan a File and the hit counters step through the hits of one term only.
				if (App.scan_a_file_term_to_use == 2)
				{
					if (App.t2_Used == false) { return false; }
					loc2 = find_a_term(text, App.Search_Term2_Normalized, App.t2_is_a_phrase, App.t2_HEX_SUBS, start);
					len2 = found_lenght;
				}
				else
				{
					loc1 = find_a_term(text, App.Search_Term1_Normalized, App.t1_is_a_phrase, App.t1_HEX_SUBS, start);
					len1 = found_lenght;
				}
			}
			else
			{
				// A negative term excludes the whole text, wherever it is.
				loc1 = find_a_term(text, App.Search_Term1_Normalized, App.t1_is_a_phrase, App.t1_HEX_SUBS, App.t1_is_neg ? 0 : start);
				len1 = found_lenght;

				if (App.t2_Used == true)
				{
					loc2 = find_a_term(text, App.Search_Term2_Normalized, App.t2_is_a_phrase, App.t2_HEX_SUBS, App.t2_is_neg ? 0 : start);
					len2 = found_lenght;
				}

				if ((App.t1_is_neg && loc1 >= 0) || (App.t2_is_neg && loc2 >= 0)) { return false; }

				// "and": every term that is not negative must be in the text.
				if (App.or_relationship == false && ((!App.t1_is_neg && loc1 < 0) || (App.t2_Used && !App.t2_is_neg && loc2 < 0))) { return false; }
			}

			// These keep the raw results of both terms, before the choice below clears one of
			// them.
			App.t1_last_loc = loc1;
			App.t1_last_lenght = len1;
			App.t2_last_loc = loc2;
			App.t2_last_lenght = len2;

			// With "and" the hit shown is term 1's, or term 2's when term 1 is the negative one.
			if (App.search_called_from_scan_a_file == false && App.or_relationship == false)
			{
				if (App.t1_is_neg) { loc1 = -1; }
				else { loc2 = -1; }
			}

			// The hit is the nearest of the terms found.
			if (loc1 >= 0 && (loc2 < 0 || loc1 <= loc2))
			{
				App.last_loc = loc1;
				App.last_lenght = len1;
				App.last_term_used = 1;
			}
			else if (loc2 >= 0)
			{
				App.last_loc = loc2;
				App.last_lenght = len2;
				App.last_term_used = 2;
			}
			else
			{
				return false;
			}

			if (App.search_called_from_scan_a_file == false)
			{
				App.Last_Search_Term_Used = (App.last_term_used == 1) ? App.Search_Term1 : App.Search_Term2;
			}

			return true;
		}

		// Returns where the first hit of the term at or after start begins (-1 when there is none)
		// and leaves its length in found_lenght.
		int find_a_term(String text, String term, bool is_a_phrase, bool hex_subs, int start)
		{
			// Blanks are ignored only in phrases, and only while Cbox16 is on.
			bool ignore_blanks = is_a_phrase && App.Cbox16_Status;

			found_lenght = 0;

			if (term == "" || start > text.Length) { return -1; }

			if (!App.Cbox4_Status) { term = term.ToLower(); }

			if (!hex_subs && !ignore_blanks)
			{
				// No wildcards: the term is plain text.
				int loc = text.IndexOf(term, start, StringComparison.Ordinal);
				if (loc >= 0) { found_lenght = term.Length; }
				return loc;
			}

			// Example: the term "a b" becomes "ab" and matches "a  b" in the text, giving a
			// found_lenght of 4.
			if (ignore_blanks) { term = term.Replace(" ", ""); }

			for (int i = Math.Max(start, 0); i < text.Length; i++)
			{
				// A hit never starts on a blank.
				if (ignore_blanks && text[i] == ' ') { continue; }

				int end = match_here(text, i, term, 0, ignore_blanks);
				if (end >= 0)
				{
					found_lenght = end - i;
					return i;
				}
			}

			return -1;
		}

		// Matches term[t..] against text[i..]; returns the end of the match in text, or -1.
		int match_here(String text, int i, String term, int t, bool ignore_blanks)
		{
			for (; t < term.Length; t++)
			{
				if (ignore_blanks)
				{
					while (i < text.Length && text[i] == ' ') { i++; }
				}

				if (term[t] == '\x06')
				{
					// The "*" stands for 1 to Wildcard_lenght characters; the shortest that fits wins.
					for (int n = 1; n <= App.Wildcard_lenght && i + n <= text.Length; n++)
					{
						int end = match_here(text, i + n, term, t + 1, ignore_blanks);
						if (end >= 0) { return end; }
					}
					return -1;
				}

				// This test comes after the "*" branch because the loop bound there already stops
				// at the end of the text.
				if (i >= text.Length) { return -1; }

				if (term[t] != '\x05' && term[t] != text[i]) { return -1; }

				i++;
			}

			// Blanks are skipped only before a term character, so trailing blanks are never part
			// of a hit.
			return i;
		}
	}
}
