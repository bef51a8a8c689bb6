lexer grammar RtfLexer;

// Token types 1..18 keep the numbers RtfParser.cs is built on (RtfParser.g4 holds its grammar).
tokens {
    RTFSTART, IgnoreGroupStart, GroupStart, GroupEnd, Tabstop, Linebreak,
    DecimalEscaped, ControlWord, Whitespace, Escaped, UnicodeEscaped,
    NonPrintable, Text, ASCII_NON_PRINTABLE_Plain, Plaintext,
    IgnoreGroupNewStart, IgnoreGroupEnd, IgnoreChar
}

@members {
    // "\uN" + optional delimiter space + optional fallback -> the character N (signed 16-bit).
    private static string DecodeUnicode(string token)
    {
        int end = 2;
        if (end < token.Length && token[end] == '-') end++;
        while (end < token.Length && token[end] >= '0' && token[end] <= '9') end++;
        int n;
        if (!int.TryParse(token.Substring(2, end - 2), System.Globalization.NumberStyles.AllowLeadingSign,
                          System.Globalization.CultureInfo.InvariantCulture, out n) || n < -32768 || n > 65535)
            return "\uFFFD";
        return ((char)(n < 0 ? n + 65536 : n)).ToString();   // never empty: the visitors call Text.First()/Last()
    }

    // Control words that stand for one character (Word writes quotes and dashes this way).
    private static string Special(string token)
    {
        switch (token.TrimEnd())
        {
            case "\\lquote": return "\u2018";
            case "\\rquote": return "\u2019";
            case "\\ldblquote": return "\u201C";
            case "\\rdblquote": return "\u201D";
            case "\\bullet": return "\u2022";
            case "\\endash": return "\u2013";
            default: return "\u2014";   // \emdash
        }
    }
}

// ---- default mode: only the first token is lexed here; it picks RTF or plain text ----
RtfBegin   : '{\\rtf1' ' '? -> type(RTFSTART), mode(RTF) ;
PlainBegin : .              -> type(Plaintext), mode(PLAIN) ;

// ---- RTF body ----
mode RTF;

// destinations that never hold document text: {\* ...}, tables, info, pictures, field instructions
IgnoreGroupStart
    : '{' '\\' ( '*' | 'fonttbl' | 'colortbl' | 'stylesheet' | 'info' | 'pict'
               | 'listtable' | 'listoverridetable' | 'revtbl' | 'rsidtbl' | 'fldinst' )
      -> pushMode(IGNORE), skip ;
GroupStart     : [{] ;                                          // a set, so '{' stays the literal of IgnoreGroupNewStart
GroupEnd       : '}' ;
// equal-length matches go to the rule written first, so these win over ControlWord
Tabstop        : ( '\\tab' | '\\cell' ) ' '? ;
Linebreak      : ( '\\par' | '\\line' | '\\row' | '\\sect' | '\\page' ) ' '? | '\\' '\r'? '\n' ;
// \uN with its one fallback character (\uc1, the default) becomes a Text token holding the character;
// DecimalEscaped stays in the vocabulary but is never produced (the visitors would drop N > 255 and
// print the fallback a second time)
UnicodeChar    : '\\u' '-'? [0-9]+ ' '? ( '\\\'' [0-9a-fA-F] [0-9a-fA-F] | ~[\\{}\r\n] )?
                 { base.Text = DecodeUnicode(base.Text); } -> type(Text) ;
SpecialChar    : ( '\\lquote' | '\\rquote' | '\\ldblquote' | '\\rdblquote' | '\\bullet' | '\\endash' | '\\emdash' ) ' '?
                 { base.Text = Special(base.Text); } -> type(Text) ;
NbSpace        : '\\~' { base.Text = " "; } -> type(Text) ;
NbHyphen       : '\\_' { base.Text = "-"; } -> type(Text) ;
ControlWord    : '\\' [a-zA-Z]+ ( '-'? [0-9]+ )? ' '? ;       // the delimiter space is part of the word
Whitespace     : [\r\n]+ -> skip ;                             // raw line breaks are not text in RTF
Escaped        : '\\' [\\{}] ;                                 // visitors: Text.Substring(1)
UnicodeEscaped : '\\\'' [0-9a-fA-F] [0-9a-fA-F] ;              // \'hh; visitors: Substring(2), base 16, cp1252
NonPrintable   : ( '\\' ~[a-zA-Z\\{}'\r\n] | [\u0000-\u0008\u000B\u000C\u000E-\u001F] ) -> skip ;  // \- \* \| ...
Text           : ~[\\{}\r\n\u0000-\u0008\u000B\u000C\u000E-\u001F]+ ;

// ---- plain (non-RTF) input: everything but control characters ----
mode PLAIN;
ASCII_NON_PRINTABLE_Plain : [\u0000-\u0008\u000B\u000C\u000E-\u001F]+ -> skip ;
Plaintext                 : ~[\u0000-\u0008\u000B\u000C\u000E-\u001F]+ ;

// ---- inside an ignored destination: skip to the matching '}' ----
mode IGNORE;
IgnoreGroupNewStart : '{' -> pushMode(IGNORE), skip ;
IgnoreGroupEnd      : '}' -> popMode, skip ;
IgnoreChar          : ( '\\' . | ~[{}\\]+ ) -> skip ;
