/*
 * Turns one transformation string into signature tokens appended to a list the caller owns.
 * ParseSymbol maps the first character to a token: a fixed token for some letters, a token built
 * from the SymbolSource for others, or a SymbolToken looked up by SymbolKind. ParseModifier
 * accepts an optional leading '0' flag before a type letter and passes that flag into the token it
 * creates. On a recognised letter, both continue through a ParseSymbol overload that takes a start
 * index. On an unknown letter, they log it, add the whole string as one SymbolToken and stop.
 */
using System.Collections.Generic;

static internal partial class SignatureTypeParser
{
    private static void ParseSymbol(string transformation, SymbolSource source, bool emptyValue, IList<SignatureToken> result)
    {
        // transformation[0] throws IndexOutOfRangeException on an empty string, so callers must
        // pass at least one character.
        switch (transformation[0])
        {
            case 'r':
                result.Add(new ReturnTypeToken());
                break;
            case 'R':
                result.Add(new SymbolToken(source.GetSymbol(SymbolKind.AppIdentifier)));
                break;
            case 'q':
                result.Add(new VoidToken());
                break;
            case 'Q':
                result.Add(new SymbolToken(source.GetSymbol(SymbolKind.SocialProvider)));
                break;
            case 'l':
                result.Add(new ArrayToken(source));
                break;
            case 'L':
                result.Add(new SymbolToken(source.GetSymbol(SymbolKind.Page)));
                break;
            case 'm':
                result.Add(new PointerToken(source));
                break;
            case 'M':
                result.Add(new SymbolToken(source.GetSymbol(SymbolKind.Range)));
                break;
            case 'S':
                result.Add(new SymbolToken(source.GetSymbol(SymbolKind.SearchList)));
                break;
            case 't':
                result.Add(source.GetToken(SymbolKind.Signature));
                break;
            case 'T':
                result.Add(source.GetToken(SymbolKind.Userlogin));
                break;

            // unknown transformation
            default:
                // An unknown first character is logged, and then the full string, not just that
                // character, becomes a single symbol token; the remaining characters are not
                // parsed.
                TraceLog.WriteMessage(StringResources.GetString(-602870343) + transformation[0] + StringResources.GetString(-602874291));
                result.Add(new SymbolToken(transformation));
                return;
        }

        // After a recognised character, parsing resumes at index 1 with the rest of the string.
        ParseSymbol(transformation, 1, result);
    }

    private static void ParseModifier(string transformation, SymbolSource source, bool emptyValue, IList<SignatureToken> result)
    {
        int index = 0;
        char actChar = transformation[index];
        // zeroIsValue records a leading '0'. For example, "0s" yields StringToken(true,
        // emptyValue) and continues at index 2, while "s" yields StringToken(false, emptyValue)
        // and continues at index 1.
        bool zeroIsValue = false;

        if (actChar == '0')
        {
            zeroIsValue = true;

            // A lone "0" has no type letter after it, so it is only logged and nothing is added to
            // result.
            if (transformation.Length == 1)
            {
                TraceLog.WriteMessage("transformation '0' is used, but '0' is not allowed here");
                return;
            }

            index++;
            actChar = transformation[index];
        }

        switch (actChar)
        {
            case 'h':
                result.Add(new IntegerToken(zeroIsValue, emptyValue));
                break;
            case 'm':
                result.Add(new MethodToken(zeroIsValue, emptyValue));
                break;
            case 's':
                result.Add(new StringToken(zeroIsValue, emptyValue));
                break;
            case 'q':
                result.Add(new FlagToken(zeroIsValue, emptyValue));
                break;
            default:
                TraceLog.WriteMessage(StringResources.GetString(-602870304) + actChar + StringResources.GetString(-602874291));
                result.Add(new SymbolToken(transformation));
                return;
        }

        // index + 1 steps past the type letter and, when present, the leading '0'.
        ParseSymbol(transformation, index + 1, result);
    }
}
