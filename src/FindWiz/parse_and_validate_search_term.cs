/*
 * Checks a search string of at most two terms, splits it into terms, and writes the terms, their
 * phrase and negative flags and wildcard-normalized forms to static App fields. validate is the
 * entry point: it rejects blank input, runs parse_and_validate_search, and, when
 * App.validate_AD_HOC is set, counts hits in App.text_global_for_Search and rejects the term if
 * any hit overlaps a stored original-search range. Every failure sets App.err_message_title and
 * leaves its message in the response field, which validate returns, so an empty string means the
 * term passed. parse_and_validate_search calls check_term_for_stars_and_such on each term and
 * finishes with normalize_search_terms.
 */
using System;
namespace FindWiz
{
	class parse_and_validate_search_term
	{


		/// <summary>
		/// Starts empty and is written only on a failure path, which lets validate return it
		/// directly as the result.
		/// </summary>
		String response = "";

		/// <summary>
		/// Set by normalize_a_term for the term it last processed; normalize_search_terms reads it
		/// right after each call.
		/// </summary>
		bool Hex_Sub_Used = false;
		/// <summary>
		/// Number of AD-HOC hits from Count_The_Hits_AD_HOC that overlap an original-search range.
		/// </summary>
		int overlapping_locations = 0;
		/// <summary>
		/// Snapshot of App.OS_Start_Positions.Count, taken at the start of Count_The_Hits_AD_HOC
		/// and used as the loop bound in Hit_Is_Overlaping.
		/// </summary>
		int OS_Start_Positions_count;




		public String validate(String search_term)
		{


			// IsAllBlank treats only the space character as blank, so a term made only of tabs
			// passes this test.
			if (search_term == "" || IsAllBlank(search_term))
			{
				App.err_message_title = "No Term Entered!";
				response = "You must enter a search term";
				return response;
			}

			// When this returns false, parse_and_validate_search has already put the reason in
			// response.
			if (parse_and_validate_search(search_term) == false) { return response; }

			if (App.validate_AD_HOC == true)
			{
				Count_The_Hits_AD_HOC(App.text_global_for_Search);

				if (overlapping_locations > 0)
				{
					App.err_message_title = "Search " + search_term;

					response = "This AD-HOC search term overlaps the positions of the Original search term in " + overlapping_locations.ToString();
					// Example: one overlap ends the message in "1 location.", three overlaps in "3
					// locations.".
					if (overlapping_locations > 1) { response += " locations. Please type another term."; }
					else { response += " location. Please type another term."; }

					return response;
				}
			}

			return response;


		}


		/// <summary>
		/// Counts the hits from repeated Universal_Searcher.Search_a_File calls over the given
		/// text. Each call starts just past the previous hit, whose position and length are read
		/// back from App.last_loc and App.last_lenght, and every hit is tested for overlap with the
		/// original ranges.
		/// </summary>
		public void Count_The_Hits_AD_HOC(String text_global_in)
		{
			bool reading = true;
			// Reset here so the counter and the combined-hit cap below cover only this text.
			App.Number_Of_Hits_In_This_File_AD_HOC = 0;
			int start_location = 0;

			int text_file_length = 0;

			OS_Start_Positions_count = App.OS_Start_Positions.Count;
			overlapping_locations = 0;

			String text_of_file_to_search = "";

			Universal_Searcher UniSearch = new Universal_Searcher();

			text_of_file_to_search = text_global_in;
			// The length is safe to take before the replacement below, which swaps each tab,
			// newline or carriage return for a single space and so leaves the length and all
			// positions unchanged.
			text_file_length = text_of_file_to_search.Length;

			// Replace all tabs, new lines and carriage returns with " ".
			text_of_file_to_search = System.Text.RegularExpressions.Regex.Replace(text_of_file_to_search, "\t|\n|\r", " ");

			// These App flags are set before the loop and the first is cleared after it, so they
			// hold for every Search_a_File call made here.
			App.search_called_from_scan_a_file = true;
			App.scan_a_file_term_to_use = 1;

			while (reading == true)
			{
				if (UniSearch.Search_a_File(text_of_file_to_search, start_location))
				{
					App.Number_Of_Hits_In_This_File_AD_HOC = App.Number_Of_Hits_In_This_File_AD_HOC + 1;
					// Example: a hit at 40 of length 5 makes the next search start at 45, just
					// past the hit.
					start_location = App.last_loc + App.last_lenght;

					if (Hit_Is_Overlaping()) { overlapping_locations++; }

					// A start exactly equal to the text length still gets one more search call;
					// only a start beyond it ends the loop.
					if (start_location > text_file_length)
					{ reading = false; }

					// The cap counts original-search hits too, so counting stops once both counts
					// together reach App.Max_Hits_In_A_File.
					if ((App.Number_Of_Hits_In_This_File_AD_HOC + App.Number_Of_Hits_In_This_File_OS) >= App.Max_Hits_In_A_File)
					{ reading = false; }



				}
				else
				{ reading = false; }
			}

			App.search_called_from_scan_a_file = false;
		}




		/// <summary>
		/// Tests the last hit, spanning App.last_loc through App.last_loc + App.last_lenght - 1
		/// inclusive, against each original range and returns true at the first overlap. Example: a
		/// range starting at 10 with length 5 covers 10..14; a hit at 12 of length 6 (12..17)
		/// overlaps because its start lies inside, and a hit at 8 of length 10 (8..17) overlaps
		/// through the third test, which catches a hit that encloses the range.
		/// </summary>
		bool Hit_Is_Overlaping()
		{
			int i = 0;
			int OS_end_loc = 0;
			int end_loc_this_hit = App.last_loc + App.last_lenght - 1;

			for (i = 0; i < OS_Start_Positions_count; i++)
			{
				OS_end_loc = App.OS_Start_Positions[i] + App.OS_Positions_Lenght[i] - 1;

				if ((App.last_loc >= App.OS_Start_Positions[i] && App.last_loc <= OS_end_loc) ||
				    (end_loc_this_hit >= App.OS_Start_Positions[i] && end_loc_this_hit <= OS_end_loc) ||
				    (App.last_loc < App.OS_Start_Positions[i] && end_loc_this_hit > OS_end_loc))
				{ return true; }
			}

			return false;
		}







		/// <summary>
		/// Returns true only when every character is a space; an empty string also returns true
		/// because the loop never runs.
		/// </summary>
		public Boolean IsAllBlank(String search_str)
		{
			for (int i = 0; i < search_str.Length; i++)
			{
				if (search_str.Substring(i, 1) != " ")
				{ return false; }
			}
			return true;

		}



		/// <summary>
		/// Makes three passes in turn: the first collects term1 (a word ended by a blank, or a
		/// quoted phrase), the second skips blanks, an optional "or " and a leading "-" and
		/// collects term2, and the third allows only blanks after that. Cross-term, length and
		/// wildcard rules follow, and the App fields are written only when all of them pass.
		/// </summary>
		public bool parse_and_validate_search(String search_term)
		{
			int search_term_total_length = search_term.Length;
			String term1 = "";
			String term2 = "";

			bool t2_started = false;
			bool t1_is_finished = false;
			bool t2_is_finished = false;

			bool t1_is_neg = false;
			bool t2_is_neg = false;

			bool t1_is_a_phrase = false;
			bool t2_is_a_phrase = false;
			bool t1_has_started = false;

			int last_search_char_position_reviewed = 0;

			// Cleared up front so a failed or single-term parse does not keep an "or" from an
			// earlier call.
			App.or_relationship = false;

			// ********************************************************************************
			// Validate search terms and parse them out into Term1 and Term2.
			// ********************************************************************************

			// Check for pair of contigous quotes quotes.
			for (int i = 0; i < search_term_total_length; i++)
			{
				// Example: in a"" the quote at index 1 is followed by another quote and is
				// rejected, but a quote preceded by a backslash is skipped. The i > 0 test leaves
				// a leading "" to the phrase length check below.
				if (search_term.Substring(i, 1) == "\"" && i > 0 && search_term.Substring((i - 1), 1) != "\\" && search_term.Length > (i + 1) && search_term.Substring((i + 1), 1) == "\"")
				{
					App.double_quote_index = i;
					App.err_message_title = "Search " + search_term;
					response = "You cannot type more than one contiguous double quote in a Search Term:";
					return false;
				}
			}

			// check for first quoted phrase.
			int slash_loc = -2;
			for (int i = 0; i < search_term_total_length; i++)
			{
				// Only a quote seen before term1 has started opens a phrase; a later quote is
				// taken as an ordinary character and is then rejected by
				// check_term_for_stars_and_such.
				if (t1_has_started == false && search_term.Substring(i, 1) == "\"")
				{
					term1 = "\"";
					t1_has_started = true;
					// Start of a phrase. Scan to the end.
					for (int j = (i + 1); j < search_term_total_length; j++)
					{
						// slash_loc keeps the position of the latest backslash, so a quote
						// directly after it does not close the phrase.
						if (search_term.Substring(j, 1) == "\\")
						{ slash_loc = j; }

						if (search_term.Substring(j, 1) == "\"" && slash_loc != (j - 1))
						{
							term1 = term1 + "\"";  // We are about to add the closing quote to term 1.
							// term1 still holds both quotes here, so a length under 4 means fewer
							// than two characters between them; for example "a" has length 3.
							if (term1.Length < 4)
							{
								App.err_message_title = "Term " + term1;
								response = "contains a null string or is less than 2 positions";

								return false;
							}

							// A 4-character phrase whose first inner character is a backslash,
							// such as "\x", is an escape plus one character.
							if (term1.Length == 4 && term1.Substring(1, 1) == "\\")
							{
								App.err_message_title = "Term " + term1;
								response = "is less than 2 positions long";

								return false;
							}

							t1_is_finished = true;
							last_search_char_position_reviewed = j;
							break;
						}
						else
						{
							term1 = term1 + search_term.Substring(j, 1);
							last_search_char_position_reviewed = j;
						}
					}

					// The inner loop reached the end of the input without finding an unescaped
					// quote.
					if (t1_is_finished == false)
					{
						App.err_message_title = "Term " + term1;
						response = "has no closing quote";
						return false;
					}

					// Ends the term1 scan; anything after the closing quote is left to the term2
					// scan.
					i = search_term_total_length;
				}
				else if (search_term.Substring(i, 1) == "-")
				{
					// After term1 has started, a dash is kept as part of the word; before that,
					// one dash marks the term negative and a second is rejected.
					if (t1_has_started == true) { term1 = term1 + "-"; }
					if (t1_is_neg == true && t1_has_started == false)
					{
						App.err_message_title = "Term " + term1;
						response = "You cannot enter more than one \"-\" symbol consecutively in front of a search term.";
						return false;
					}

					if (t1_is_neg == false && t1_has_started == false)
					{
						t1_is_neg = true;
					}
				}
				else
				{
					if (search_term.Substring(i, 1) == " " && term1.Length == 0) { continue; }  // blanks before term 1

					// A blank ends an unquoted term1, and the term2 scan then begins just after
					// that blank.
					if (search_term.Substring(i, 1) == " " &&
					    term1.Length > 0 &&
					    term1.Substring(0, 1) != "\"")
					{
						t1_is_finished = true;
						last_search_char_position_reviewed = i;
						i = search_term_total_length;
						break;
					}

					term1 = term1 + search_term.Substring(i, 1);
					last_search_char_position_reviewed = i;
					t1_has_started = true;
				}
			}

			int blank_counter = 0;

			// ********************************************************************************
			// now determine if there is a term 2.
			// ********************************************************************************

			for (int i = (last_search_char_position_reviewed + 1); i < search_term_total_length; i++)
			{
				// Blanks before term2 are skipped.
				if (t2_started == false && search_term.Substring(i, 1) == " ")
				{
					blank_counter = (blank_counter + 1);
				}
				else if (t2_started == false && search_term.Length > (i + 3) && search_term.Substring(i, 3).ToLower() == "or ")
				{
					// A case-insensitive "or " counts only before term2 starts and only when at
					// least one more character follows it; i lands just past the space after the
					// loop's own increment.
					App.or_relationship = true;

					i = i + 2;
				}
				else if (t2_started == false && search_term.Substring(i, 1) == "\"")
				{
					// A quoted term2 is scanned and length-checked the same way as a quoted term1.
					term2 = "\"";
					t2_started = true;

					for (int j = (i + 1); j < search_term_total_length; j++)
					{
						if (search_term.Substring(j, 1) == "\\")
						{ slash_loc = j; }

						if (search_term.Substring(j, 1) == "\"" && slash_loc != (j - 1))
						{
							term2 = term2 + "\"";
							if (term2.Length < 4)
							{
								App.err_message_title = "Term " + term2;
								response = "contains a null string or is less than 2 positions.";

								return false;
							}

							if (term2.Length == 4 && term2.Substring(1, 1) == "\\")
							{
								App.err_message_title = "Term " + term2;
								response = "is less than 2 positions long.";

								return false;
							}

							t2_is_finished = true;
							last_search_char_position_reviewed = j;
							break;
						}
						else
						{
							term2 = term2 + search_term.Substring(j, 1);
							last_search_char_position_reviewed = j;
						}
					}

					if (t2_is_finished == false)
					{
						App.err_message_title = "Term " + term2;
						response = "has no closing quote.";

						return false;
					}

					// Text after term2's closing quote is left to the trailing-blank loop below.
					i = search_term_total_length;
				}
				else if (search_term.Substring(i, 1) == "-")
				{
					if (t2_started == true) { term2 = term2 + "-"; }
					if (t2_is_neg == true && t2_started == false)
					{
						App.err_message_title = "Term " + term2;
						response = "You cannot enter more than one \"-\" symbol consecutively in front of a search term.";
						return false;
					}

					if (t2_is_neg == false && t2_started == false)
					{
						t2_is_neg = true;
					}
				}
				else
				{
					// A blank after an unquoted term2 ends it; later characters go to the trailing
					// check.
					if (search_term.Substring(i, 1) == " " &&
					    term2.Length > 0 &&
					    term2.Substring(0, 1) != "\"")
					{
						t2_is_finished = true;
						last_search_char_position_reviewed = i;
						i = search_term_total_length;
						break;
					}

					term2 = term2 + search_term.Substring(i, 1);
					t2_started = true;
					last_search_char_position_reviewed = i;
				}
			}

			// Example: for alpha beta gamma the term2 scan stops at the blank after beta, and
			// gamma makes this loop fail with "more than two terms".
			for (int i = (last_search_char_position_reviewed + 1); i < search_term_total_length; i++)
			{
				if (search_term.Substring(i, 1) != " ")
				{
					App.err_message_title = "Search " + search_term;
					response = "You cannot enter more than two terms.";
					return false;
				}
			}

			// Taken together, these rules allow a negative term only as one of two terms that are
			// not joined by "or".
			if (t1_is_neg && t2_is_neg)
			{
				App.err_message_title = "Search " + search_term;
				response = "You cannot enter more than one negative term.";
				return false;
			}

			if (term2 == "" && App.or_relationship == true)
			{
				App.err_message_title = "Search " + search_term;
				response = "You cannot enter an \"or\" if there is only one term.";
				return false;
			}

			if (App.or_relationship == true && (t1_is_neg || t2_is_neg))
			{
				App.err_message_title = "Search " + search_term;
				response = "You cannot enter an \"or\" if you have a negative term.";
				return false;
			}

			if (term2 == "" && t1_is_neg)
			{
				App.err_message_title = "Search " + search_term;
				response = "You cannot enter a negative term if it's the only term.";
				return false;
			}

			// Phrases lose their surrounding quotes here; an unquoted term must have at least two
			// characters and may not be just an escape plus one character, such as \*.
			if (term1.Substring(0, 1) == "\"")
			{
				t1_is_a_phrase = true;
				term1 = term1.Substring(1, (term1.Length - 2));
			}
			else
			{
				if (term1.Length < 2)
				{
					App.err_message_title = "Term " + term1;
					response = "is less than 2 positions long.";

					return false;
				}
				if (term1.Length == 2 && term1.Substring(0, 1) == "\\")
				{
					App.err_message_title = "Term " + term1;
					response = "is less than 2 positions long.";

					return false;
				}
			}



			// term2 follows the same rules but is skipped when empty; the length-2 test needs no
			// empty check because an empty term has length 0.
			if (term2 != "" && term2.Substring(0, 1) == "\"")
			{
				t2_is_a_phrase = true;
				term2 = term2.Substring(1, (term2.Length - 2));
			}
			else
			{
				if (term2 != "" && term2.Length < 2)
				{
					App.err_message_title = "Term " + term2;
					response = "is less than 2 positions long.";

					return false;
				}
				if (term2.Length == 2 && term2.Substring(0, 1) == "\\")
				{
					App.err_message_title = "Term " + term2;
					response = "is less than 2 positions long.";

					return false;
				}
			}

			// Now test for improper stars or question marks or lack there of.
			if (check_term_for_stars_and_such(term1, t1_is_a_phrase) == false)
			{ return false; }

			if (term2 != "" && check_term_for_stars_and_such(term2, t2_is_a_phrase) == false)
			{ return false; }

			// These App fields are written only after every check has passed, so a failed parse
			// leaves the earlier terms and flags in place.
			App.Search_Term1 = term1;
			App.Search_Term2 = term2;

			App.t1_is_a_phrase = t1_is_a_phrase;
			App.t2_is_a_phrase = t2_is_a_phrase;

			App.t1_is_neg = t1_is_neg;
			App.t2_is_neg = t2_is_neg;

			normalize_search_terms();

			return true;
		}

		/// <summary>
		/// Order matters: Hex_Sub_Used describes only the term just normalized, so it is read after
		/// each call, before the next call resets it. t2_Used is false when there is no second
		/// term.
		/// </summary>
		void normalize_search_terms()
		{
			// Normalize search terms swapping out '*' and '?' for Hex subs.
			App.Search_Term1_Normalized = normalize_a_term(App.Search_Term1);

			if (Hex_Sub_Used == true) { App.t1_HEX_SUBS = true; }
			else { App.t1_HEX_SUBS = false; }

			App.Search_Term2_Normalized = normalize_a_term(App.Search_Term2);

			if (App.Search_Term2_Normalized == "")
			{ App.t2_Used = false; }
			else { App.t2_Used = true; }

			if (Hex_Sub_Used == true) { App.t2_HEX_SUBS = true; }
			else { App.t2_HEX_SUBS = false; }
		}

		/// <summary>
		/// Each escape pair \\, \*, \? or \" becomes its literal second character, while an
		/// unescaped * or ? becomes a substitute control character and sets Hex_Sub_Used. Example:
		/// a\*b?c yields a, *, b, the substitute for ?, then c. A backslash before any other
		/// character is kept and the next character is handled normally; a trailing backslash is
		/// kept as is.
		/// </summary>
		string normalize_a_term(String term_in)
		{
			String new_term = "";

			Hex_Sub_Used = false;
			if (term_in == "")
			{
				return new_term;
			}

			for (int i = 0; i < term_in.Length; i++)
			{
				if (term_in.Substring(i, 1) == "\\")
				{
					if (term_in.Length > (i + 1))
					{
						if (term_in.Substring((i + 1), 1) == "\\") { new_term += "\\"; i += 1; continue; }
						if (term_in.Substring((i + 1), 1) == "*") { new_term += "*"; i += 1; continue; }
						if (term_in.Substring((i + 1), 1) == "?") { new_term += "?"; i += 1; continue; }
						if (term_in.Substring((i + 1), 1) == "\"") { new_term += "\""; i += 1; continue; }
					}
					else { new_term += "\\"; continue; }
				}

				if (term_in.Substring(i, 1) == "*") { new_term += "\x06"; Hex_Sub_Used = true; }
				else if (term_in.Substring(i, 1) == "?") { new_term += "\x05"; Hex_Sub_Used = true; }
				else
				{ new_term += term_in.Substring(i, 1); }
			}

			return new_term;
		}





		/// <summary>
		/// Needs a term of at least two characters, which the length checks in
		/// parse_and_validate_search ensure, because the first test reads the second-to-last
		/// character. It rejects a trailing unescaped * or ?, or a trailing blank, then walks the
		/// term once, with prev_slash_loc marking the last backslash that acts as an escape.
		/// </summary>
		public bool check_term_for_stars_and_such(String term_in, bool is_a_phrase)
		{
			int star_count = 0;
			int question_mark_count = 0;
			int preceding_non_star_non_space_char_count = 0;

			int prev_slash_loc = -2;

			if (((term_in.Substring((term_in.Length - 1), 1) == "*" || term_in.Substring((term_in.Length - 1), 1) == "?") &&
			     term_in.Substring((term_in.Length - 2), 1) != "\\") ||
			    term_in.Substring((term_in.Length - 1), 1) == " ")
			{
				App.err_message_title = "Term " + term_in;
				response = "You cannot have a \"*\" or \"?\" modifier or a blank at the last position of the term.";
				return false;
			}

			for (int k = 0; k < term_in.Length; k++)
			{
				// In \\ the second backslash is escaped, so it is literal and does not escape the
				// character after it.
				if (term_in.Substring(k, 1) == "\\" && prev_slash_loc != (k - 1))
				{
					prev_slash_loc = k;
					continue;
				}

				if (term_in.Substring(k, 1) == "?" &&
				    prev_slash_loc != (k - 1) &&
				    k > 0 &&
				    term_in.Substring((k - 1), 1) == "*")
				{
					// Example: ab*?c is rejected, but ab\*?c passes here because the star at k-1
					// was escaped by the backslash at k-2.
					if (k < 2 || (prev_slash_loc != (k - 2)))
					{
						App.err_message_title = "Term " + term_in;
						response = "You cannot follow a \"*\" modifier directly with a \"?\" modifier.";
						return false;
					}
				}

				if (term_in.Substring(k, 1) == "*" &&
				    prev_slash_loc != (k - 1))
				{
					star_count = star_count + 1;
					if (star_count > 1)
					{
						App.err_message_title = "Term " + term_in;
						response = "You cannot enter more than one \"*\" in a term.";
						return false;
					}

					if (is_a_phrase == true)
					{
						App.err_message_title = "Term " + term_in;
						response = "You cannot enter a \"*\" modifier in a phrase";
						return false;
					}

					// The counter counts characters since the last blank or ?, escaped or not, so
					// a star needs a word character right before it: a leading * or a ?* pair
					// fails this test.
					if (preceding_non_star_non_space_char_count < 1)
					{
						App.err_message_title = "Term " + term_in;
						response = "A \"*\" modifier must be preceded by a non-blank, non-modifier character.";
						return false;
					}
				}
				else
				{
					if (term_in.Substring(k, 1) != " " && term_in.Substring(k, 1) != "?")
					{ preceding_non_star_non_space_char_count = preceding_non_star_non_space_char_count + 1; }
					else
					{ preceding_non_star_non_space_char_count = 0; }
				}

				if (term_in.Substring(k, 1) == "?" &&
				    prev_slash_loc != (k - 1))
				{
					question_mark_count = question_mark_count + 1;
					// At most five unescaped ? are allowed in one term.
					if (question_mark_count > 5)
					{
						App.err_message_title = "Term " + term_in;
						response = "You cannot enter more than five \"?\"s in a term.";
						return false;
					}
				}

				// This depends only on position 0, so a term starting with ? fails on the first
				// pass through the loop.
				if (term_in.Substring(0, 1) == "?")
				{
					App.err_message_title = "Term " + term_in;
					response = "You cannot enter a \"?\" replacement modifier in the first position of a term.";
					return false;
				}

				// The caller has already stripped phrase quotes, so any quote left must be
				// escaped.
				if (term_in.Substring(k, 1) == "\"" &&
				    prev_slash_loc != (k - 1))
				{
					App.err_message_title = "Term " + term_in;
					response = "You cannot enter a double quote, other than for a phrase start and end, that is not preceded by the backslash escape character.";
					return false;
				}

				// After an escaping backslash only \, *, ? or " may follow; for example a\b is
				// rejected.
				if (prev_slash_loc == (k - 1) &&
				    term_in.Substring(k, 1) != "\\" &&
				    term_in.Substring(k, 1) != "*" &&
				    term_in.Substring(k, 1) != "?" &&
				    term_in.Substring(k, 1) != "\"")
				{
					App.err_message_title = "Term " + term_in;
					response = "You cannot enter a backslash, other than as an escape character, that is not preceded by the backslash escape character.";
					return false;
				}


			}



			return true;
		}


	}

}
