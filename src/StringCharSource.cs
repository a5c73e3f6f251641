/// <summary>
/// Reads characters from a string. Provides current line number and column number information.
/// </summary>
internal sealed class StringCharSource : CharSource
{
    private readonly string text;
    private int lineNumber;
    private int columnNumber;
    private readonly int length;
    private int position;

    public StringCharSource(string input)
    {
        text = input;
        // A null or empty input gets length 0, so the source is at end of input at once and never
        // indexes text.
        length = string.IsNullOrEmpty(input) ? 0 : input.Length;
        lineNumber = 1;
        columnNumber = 1;
        // Position starts at -1 so the first ReadNext lands on index 0, and Current returns '\0'
        // before any read.
        position = -1;
    }

    public override char ReadNext()
    {
        // Position stops advancing once it reaches length, so every read past the end returns
        // '\0'.
        if (!EndOfInput)
        {
            position++;
        }
        if (position < length)
        {
            if (text[position] == '\n')
            {
                columnNumber = 1;
                lineNumber++;
            }
            else
            {
                columnNumber++;
            }
            return text[position];
        }
        return '\0';
    }

    public new char Current
    {
        get
        {
            if (position < 0 || position >= length)
            {
                return '\0';
            }
            return text[position];
        }
    }

    public bool IsEmpty
    {
        get
        {
            return string.IsNullOrEmpty(text);
        }
    }

    public override bool EndOfInput
    {
        get
        {
            return position >= length;
        }
    }

    public int LineNumber
    {
        get
        {
            return lineNumber;
        }
    }

    public int ColumnNumber
    {
        get
        {
            return columnNumber;
        }
    }
}
