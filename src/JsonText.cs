/*
 * Reads and writes JSON text over a CharSource cursor, whose current character is the state every
 * step shares. Escape and WriteEscaped turn quote, backslash, backspace, tab, CR, LF and form feed
 * into backslash escapes, either into a new string or straight onto a TextWriter. The public Read
 * and Skip helpers read forward from the source and report trouble as a ParseResult instead of
 * throwing. Parse builds a value tree by recursive descent: ParseValue dispatches on the current
 * character to ParseObject, ParseArray, ParseString or the number and literal readers, with
 * SkipBlank between tokens. Syntax errors surface as a FormatException carrying the ParseResult
 * and the source position.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

//
// INTERNAL
//    
internal static class JsonText
{
    /// <summary>
    /// Parse calls Read once on the returned source before it looks at Current.
    /// </summary>
    public static CharSource CreateStringReader(string text)
    {
        return new StringCharSource(text);
    }

    /// <summary>
    /// Unlike CreateStringReader, this rejects a null reader with ArgumentNullException.
    /// </summary>
    public static CharSource CreateTextReader(TextReader input)
    {
        if (input == null)
        {
            throw new ArgumentNullException("input");
        }
        return new TextReaderCharSource(input);
    }
    
    /// <summary>
    /// These are the characters Escape and WriteEscaped rewrite; a string with none of them is
    /// returned or written unchanged, without building a copy. The solidus and other control
    /// characters are not in the set and pass through as they are.
    /// </summary>
    private static readonly char[] EscapeFindArray = "\"\\\b\t\r\n\f".ToCharArray();
    
    /// <summary>
    /// Example: the five characters a, quote, b, line feed, c come out as seven, a backslash-quote
    /// b backslash-n c.
    /// </summary>
    public static string Escape(string str)
    {
        // Null and empty input come back as they are, so Escape(null) returns null.
        if (String.IsNullOrEmpty(str))
        {
            return str;
        }
        
        // Fast path: with nothing to escape, the same string instance is returned and no
        // StringBuilder is allocated.
        if(str.IndexOfAny(EscapeFindArray) < 0)
        {
            return str;
        }

        StringBuilder builder = new StringBuilder();
        for(int i = 0; i < str.Length; i++)
        {
            char ch = str[i];
            switch(ch)
            {
                case '"' : { builder.Append("\\\""); break; }
                case '\b' : { builder.Append("\\b"); break; }
                case '\t' : { builder.Append("\\t"); break; }
                case '\r' : { builder.Append("\\r"); break; }
                case '\n' : { builder.Append("\\n"); break; }
                case '\f' : { builder.Append("\\f"); break; }
                case '\\' : { builder.Append("\\\\"); break; }
                default : { builder.Append(ch); break; }
            }
        }
        return builder.ToString();
    }
    
    /// <summary>
    /// Writes the same escaped form as Escape directly to outTW without building a string; null or
    /// empty str writes nothing.
    /// </summary>
    public static void WriteEscaped(TextWriter outTW, string str)
    {
        if (String.IsNullOrEmpty(str))
        {
            return;
        } 

        // A string needing no escapes goes to the writer in one Write call; otherwise each
        // character is written separately.
        if(str.IndexOfAny(EscapeFindArray) < 0) 
        {
            outTW.Write(str);
            return;
        }
    
        for(int i = 0; i < str.Length; i++)
        {
            char ch = str[i];                        
            switch(ch)
            {
                case '"' : { outTW.Write("\\\""); break; }
                case '\b' : { outTW.Write("\\b"); break; }
                case '\t' : { outTW.Write("\\t"); break; }
                case '\r' : { outTW.Write("\\r"); break; }
                case '\n' : { outTW.Write("\\n"); break; }
                case '\f' : { outTW.Write("\\f"); break; }
                case '\\' : { outTW.Write("\\\\"); break; }
                default : { outTW.Write(ch); break; }
            }
        }
    }

    /// <summary>
    /// Same as SkipWhitespaceCounted with the count discarded.
    /// </summary>
    public static ParseResult SkipWhitespace(CharSource input)
    {
        int whitespaceCount;
        return SkipWhitespaceCounted(input, out whitespaceCount);
    }

    /// <summary>
    /// The first Read moves off the current character, so that character is neither tested nor
    /// counted; SkipBlank relies on this when it calls in while sitting on whitespace. The first
    /// non-whitespace character is left current. Example: from a current x over two spaces, a tab
    /// and 1, whitespaceCount is 3 and 1 is current. Reaching the end returns EOF, even after some
    /// whitespace.
    /// </summary>
    public static ParseResult SkipWhitespaceCounted(CharSource input, out int whitespaceCount)
    {
        whitespaceCount = 0;

        for(; ;)
        {
            char next = input.Read();
            if (input.EOT)
            {
                return ParseResult.EOF;
            }

            if(Char.IsWhiteSpace(next))
            {
                ++whitespaceCount;
                continue;
            }
            break;
        }
        return ParseResult.None;
    }

    /// <summary>
    /// Collects the characters a number can contain (digits, signs, point, exponent letter) without
    /// checking their order, so 1-2 or 1e are gathered as they are and left for CreateNumber to
    /// reject. The first character that doesn't belong is read but not appended and becomes
    /// current. ParseValue appends the number's first character itself, since this starts by
    /// reading the next one.
    /// </summary>
    public static ParseResult ReadNumber(CharSource input, StringBuilder builder)
    {
        for(; ;)
        {
            char next = input.Read();
            if(!Char.IsDigit(next) && next != '-' && next != '+' && next != '.' && next != 'e' && next != 'E')
            {
                break;
            }
            builder.Append(next);
        }
        return ParseResult.None;
    }

    /// <summary>
    /// Like ReadNumber but without the decimal point and exponent letters.
    /// </summary>
    public static ParseResult ReadInteger(CharSource input, StringBuilder builder)
    {
        for(; ;)
        {
            char next = input.Read();
            if(!Char.IsDigit(next) && next != '-' && next != '+')
            {
                break;
            }
            builder.Append(next);
        }
        return ParseResult.None;
    }
 
    /// <summary>
    /// Requires exactly four hex digits. Example: "00e9" appends the single character with value
    /// 0xE9. The digit buffer is cleared only when clearDigits is true.
    /// </summary>
    private static ParseResult Unescape(StringBuilder output, StringBuilder hexDigits, bool clearDigits)
    {
        if (hexDigits.Length < 4)
        {
            return ParseResult.UnicodeSequenceTooShort;
        }
        else if (hexDigits.Length > 4)
        {
            return ParseResult.UnicodeSequenceTooLong;
        }
        
        int value;
        // Digits that HexConverter.TryParse rejects give InvalidEscapeSequence and leave hexDigits
        // uncleared.
        if (!HexConverter.TryParse(hexDigits.ToString(), out value))
        {
            return ParseResult.InvalidEscapeSequence;
        }

        // Four hex digits give at most 0xFFFF, which fits Convert.ToChar, so exactly one UTF-16
        // unit is appended per sequence.
        output.Append(Convert.ToChar(value));
        
        if (clearDigits)
        {
            hexDigits.Remove(0, hexDigits.Length);
        }

        return ParseResult.None;            
    }

    /// <summary>
    /// Collects hex digits one at a time. The fourth digit decodes the sequence and sets
    /// moreDigits to false, which ends unicode mode for the caller. A non-hex character ends
    /// the sequence early and is not appended. With fewer than four digits that gives
    /// UnicodeSequenceTooShort.
    /// </summary>
    private static ParseResult ProcessUnicodeDigit(char nextChar, StringBuilder output, StringBuilder hexDigits, out bool moreDigits)
    {
        if ("0123456789ABCDEFabcdef".IndexOf(nextChar) >= 0)
        {
            hexDigits.Append(nextChar);
            
            if (hexDigits.Length == 4)
            {
                moreDigits = false;
                return Unescape(output, hexDigits, true);
            }

            moreDigits = true;     // keep collecting in unicode
            return ParseResult.None;
        }

        moreDigits = false;
        return Unescape(output, hexDigits, true); 
    }
    
    /// <summary>
    /// Starts by reading past the current character (the opening quote when called from
    /// ParseString) and stops with the closing quote current, decoding backslash escapes into
    /// builder. A null hexDigits gets a fresh buffer for the digits after backslash-u. With
    /// expectQuotationMark a raw CR or LF inside the string is an error, so a string can't span
    /// lines. Reaching the end before a closing quote returns EOF.
    /// </summary>
    public static ParseResult ReadStringBody(CharSource input, StringBuilder builder, StringBuilder hexDigits, bool expectQuotationMark)
    {
        bool escaped = false;
        bool processUnicode = false;
        
        if (hexDigits == null)
        {
            hexDigits = new StringBuilder();
        }
        for(; ;)
        {
            char next = input.Read();
            if(input.EOT)
            {
                return ParseResult.EOF;
            }
            if(expectQuotationMark)
            {
                if(next == '\r' || next == '\n')
                {
                    return ParseResult.UnexpectedCharacterFound;
                }
            }
            
            // While inside a unicode escape, each character goes to ProcessUnicodeDigit, which
            // clears processUnicode after the fourth digit. Example: after backslash-u, the
            // characters 0, 0, 4, 1 append the single character 0x41 (A) and normal reading
            // resumes.
            if (processUnicode)
            {
                ParseResult tok = ProcessUnicodeDigit(next, builder, hexDigits, out processUnicode);
                if (tok == ParseResult.None)
                {
                    continue;
                }
                return tok;
            }
            
            // The !escaped test makes a second backslash fall through to the escape switch, so two
            // backslashes yield one.
            if(next == '\\' && !escaped)
            {
                escaped = true;
            }
            else if(escaped)
            {
                switch (next)
                {
                    case 'n' : 
                        builder.Append('\n');
                        break;
                    case 'r' :
                        builder.Append('\r');
                        break;
                    case 't' :
                        builder.Append('\t');
                        break;
                    case '/' : 
                        builder.Append('/');
                        break;
                    case '\\' : 
                        builder.Append('\\');
                        break;
                    case 'f' :
                        builder.Append('\f');
                        break;
                    case 'b' :
                        builder.Append('\b');
                        break;
                    // Both u and U start a four-digit sequence; escaped is cleared below, so the
                    // next character goes to the unicode branch above.
                    case 'U' :
                    case 'u' :
                        processUnicode = true;
                        break;
                    case '"' :  
                        builder.Append('"');
                        break;
                    // A backslash before an apostrophe is accepted as well and gives the
                    // apostrophe.
                    case '\'' : 
                        builder.Append('\'');
                        break;
                    // Any other escaped character, such as a backslash followed by x, stops the
                    // read with InvalidEscapeSequence.
                    default :
                        return ParseResult.InvalidEscapeSequence;
                }
                escaped = false;
            }
            else 
            {
                // Only an unescaped quote ends the body; it stays current and is not appended.
                if (next == '"')
                {
                    break; // for
                }
                builder.Append(next);
            }
        }
        
        if(processUnicode)
        {
            return Unescape(builder, hexDigits, false);
        }
        
        return ParseResult.None;
    }    
    
    /// <summary>
    /// Collects a run of letters, such as true or null; the first non-letter is read but not
    /// appended and becomes current. ParseValue supplies the first letter itself.
    /// </summary>
    public static ParseResult ReadLetters(CharSource input, StringBuilder builder)
    {
        for(; ;)
        {
            char next = input.Read();
            if(!Char.IsLetter(next))
            {
                break;
            }
            
            builder.Append(next);
        }
        return ParseResult.None;
    }
    
    /// <summary>
    /// Called with the character after the slash current, a star or a slash. The multi-line form
    /// stops with the closing slash current; previous starts as the null character rather than the
    /// opening star, so the opening star can't pair with a following slash and a separate
    /// star-slash is needed to close.
    /// </summary>
    public static ParseResult SkipComment(CharSource input, bool isMultiLine)
    {
        if(isMultiLine)
        {
            // skip all the way until ending star slash
            char current = '\0';
            char previous;
            do
            {
                previous = current;
                current = input.Read();
                if(input.EOT)
                {
                    return ParseResult.EOF;
                }
            } 
            while(previous != '*' || current != '/');
            
            return ParseResult.None;
        }
        
        // just the rest of one line
        char lastRead;
        // The single-line form stops with the CR or LF current; reaching the end first returns
        // EOF, as an unclosed block comment does.
        do
        {
            lastRead = input.Read();
            if(input.EOT)
            {
                return ParseResult.EOF;
            }
        }
        while(lastRead != '\r' && lastRead != '\n');
        return ParseResult.None;
    }

    /// <summary>
    /// Parses JSON text into a read-only value tree: objects become ValueDictionary (members in
    /// the order read, a repeated name keeps the last value), arrays ValueList, strings StringNode,
    /// whole numbers that fit a long (or ulong) ValueBase, other numbers NumericValue, true/false
    /// BooleanNode and null NullNode.Instance. Comments (/* */ and //) count as whitespace. Text
    /// that is not one JSON value (with only whitespace after it) throws FormatException.
    /// </summary>
    public static IJsonValue Parse(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        return Parse(CreateStringReader(text));
    }

    /// <summary>
    /// Every Parse step starts on the current character (already read) and leaves the reader on
    /// the first character after what it consumed.
    /// </summary>
    private static IJsonValue Parse(CharSource input)
    {
        // Loads the first character so the steps below can look at it through Current.
        input.Read();
        SkipBlank(input);
        IJsonValue value = ParseValue(input);
        SkipBlank(input);
        // Anything except blanks after the value, as in "1 2", is rejected.
        if (!input.EOT)
        {
            throw ParseError(input, ParseResult.UnexpectedCharacterFound);
        }
        return value;
    }

    private static FormatException ParseError(CharSource input, ParseResult result)
    {
        // The message names the ParseResult and the reader's Position at the failure point.
        return new FormatException("Invalid JSON (" + result + ") at character " + input.Position + ".");
    }

    /// <summary>
    /// Moves past whitespace and comments from the current character on.
    /// </summary>
    private static void SkipBlank(CharSource input)
    {
        for (; ;)
        {
            if (input.EOT)
            {
                return;
            }
            char current = input.Current();
            if (Char.IsWhiteSpace(current))
            {
                // SkipWhitespace moves off this whitespace character and leaves the next
                // non-whitespace one current; EOF here only ends the skipping, and the caller
                // decides whether an end is allowed.
                if (SkipWhitespace(input) == ParseResult.EOF)
                {
                    return;
                }
                continue;
            }
            if (current != '/')
            {
                return;
            }
            char next = input.Read();
            // A slash must start a comment: a lone slash, or a slash followed by any other
            // character, is a syntax error.
            if (next != '*' && next != '/')
            {
                throw ParseError(input, ParseResult.UnexpectedCharacterFound);
            }
            if (SkipComment(input, next == '*') != ParseResult.None)
            {
                throw ParseError(input, ParseResult.EOF);
            }
            // SkipComment leaves the closing slash or line break current, so one more Read moves
            // past it before the next check.
            input.Read();
        }
    }

    /// <summary>
    /// Dispatches on the current character alone: a brace, bracket or quote chooses a structure, a
    /// minus or digit a number, a letter a literal. Anything else, including a leading plus or
    /// point, is rejected.
    /// </summary>
    private static IJsonValue ParseValue(CharSource input)
    {
        if (input.EOT)
        {
            throw ParseError(input, ParseResult.EOF);
        }
        char current = input.Current();
        switch (current)
        {
            case '{':
                return ParseObject(input);
            case '[':
                return ParseArray(input);
            case '"':
                return new StringNode(ParseString(input), false);
        }
        // The first character goes into the buffer here because ReadNumber and ReadLetters begin
        // by reading the next one.
        StringBuilder builder = new StringBuilder();
        builder.Append(current);
        if (current == '-' || Char.IsDigit(current))
        {
            ReadNumber(input, builder);
            return CreateNumber(input, builder.ToString());
        }
        if (Char.IsLetter(current))
        {
            ReadLetters(input, builder);
            // Literals must match exactly in lowercase, so True or nul fall through to the error
            // below.
            switch (builder.ToString())
            {
                case "true":
                    return new BooleanNode(true);
                case "false":
                    return new BooleanNode(false);
                case "null":
                    return NullNode.Instance;
            }
        }
        throw ParseError(input, ParseResult.UnexpectedCharacterFound);
    }

    /// <summary>
    /// Tries Int64 with an optional leading sign first, then UInt64 with no sign for whole numbers
    /// above long.MaxValue, then Double for fractions and exponents. Example: 42 gives
    /// ValueBase(42L); 18446744073709551615 fails Int64 and becomes a ulong ValueBase; 1.5e3 gives
    /// NumericValue(1500); 1-2 or a bare minus fail all three and throw.
    /// </summary>
    private static IJsonValue CreateNumber(CharSource input, string text)
    {
        long integer;
        if (Int64.TryParse(text, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out integer))
        {
            return new ValueBase(integer);
        }
        ulong unsignedInteger;
        if (UInt64.TryParse(text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out unsignedInteger))
        {
            return new ValueBase(unsignedInteger);
        }
        double number;
        if (Double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
        {
            return new NumericValue(number);
        }
        throw ParseError(input, ParseResult.UnexpectedCharacterFound);
    }

    /// <summary>
    /// Starts on the opening quotation mark and ends after the closing one.
    /// </summary>
    private static string ParseString(CharSource input)
    {
        StringBuilder builder = new StringBuilder();
        // Null lets ReadStringBody allocate its own hex buffer; true forbids raw line breaks
        // inside the string.
        ParseResult result = ReadStringBody(input, builder, null, true);
        if (result != ParseResult.None)
        {
            throw ParseError(input, result);
        }
        // Steps past the closing quote that ReadStringBody leaves current.
        input.Read();
        return builder.ToString();
    }

    private static IJsonValue ParseArray(CharSource input)
    {
        List<object> items = new List<object>();
        input.Read();
        SkipBlank(input);
        // Handles [] and [ ] before the loop, since the loop always parses a value first.
        if (!input.EOT && input.Current() == ']')
        {
            input.Read();
            return new ValueList(items);
        }
        for (; ;)
        {
            SkipBlank(input);
            items.Add(ParseValue(input));
            SkipBlank(input);
            if (input.EOT)
            {
                throw ParseError(input, ParseResult.EOF);
            }
            char current = input.Current();
            // The separator or closing bracket is consumed before deciding, so on return the
            // character after the array is current. A trailing comma, as in [1,], reaches
            // ParseValue with the bracket current and is rejected.
            input.Read();
            if (current == ']')
            {
                return new ValueList(items);
            }
            if (current != ',')
            {
                throw ParseError(input, ParseResult.UnexpectedCharacterFound);
            }
        }
    }

    private static IJsonValue ParseObject(CharSource input)
    {
        ValueDictionary members = new ValueDictionary(false);
        input.Read();
        SkipBlank(input);
        // Handles {} and { } before the loop, which always expects a member name first.
        if (!input.EOT && input.Current() == '}')
        {
            input.Read();
            return members;
        }
        for (; ;)
        {
            SkipBlank(input);
            if (input.EOT)
            {
                throw ParseError(input, ParseResult.EOF);
            }
            // Member names must be quoted strings; an unquoted name or a trailing comma before the
            // closing brace stops here.
            if (input.Current() != '"')
            {
                throw ParseError(input, ParseResult.UnexpectedCharacterFound);
            }
            string name = ParseString(input);
            SkipBlank(input);
            if (input.EOT || input.Current() != ':')
            {
                throw ParseError(input, input.EOT ? ParseResult.EOF : ParseResult.UnexpectedCharacterFound);
            }
            input.Read();
            SkipBlank(input);
            members.Add(name, ParseValue(input));
            SkipBlank(input);
            if (input.EOT)
            {
                throw ParseError(input, ParseResult.EOF);
            }
            char current = input.Current();
            // As in ParseArray, the comma or closing brace is consumed first, so after the object
            // its next character is current.
            input.Read();
            if (current == '}')
            {
                return members;
            }
            if (current != ',')
            {
                throw ParseError(input, ParseResult.UnexpectedCharacterFound);
            }
        }
    }
}
