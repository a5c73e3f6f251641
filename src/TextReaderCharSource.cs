/*
 * Wraps a TextReader as a character source that consumes one character per ReadNext. It keeps the
 * last character, an end flag, and line and column counters that start at 1. Once the reader
 * returns -1, the current character becomes '\0'.
 */
using System;
using System.IO;

/// <summary>
/// Reads characters from a <see cref="T:System.IO.TextReader" />. Provides current line number and
/// column number information.
/// </summary>
internal sealed class TextReaderCharSource : CharSource
{
    private readonly TextReader reader;
    private int lineNumber;
    private int columnNumber;
    private char current;
    private bool endOfInput;

    public TextReaderCharSource(TextReader input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558472929));
        }
        reader = input;
        lineNumber = 1;
        columnNumber = 1;
        current = '\0';
        endOfInput = false;
    }

    public override char ReadNext()
    {
        int i = reader.Read();
        // The end flag is recomputed on every call, so EndOfInput reflects only the most recent
        // ReadNext.
        endOfInput = (i == -1);
        if (!endOfInput)
        {
            current = (char)i;
            // A newline starts the next line and resets the column to 1; any other character
            // advances the column by one.
            if (current == '\n')
            {
                columnNumber = 1;
                lineNumber++;
            }
            else
            {
                columnNumber++;
            }
        }
        else
        {
            current = '\0';
        }
        return current;
    }

    public new char Current
    {
        get
        {
            return current;
        }
    }

    public bool IsEmpty
    {
        get
        {
            // Peek does not consume, so this reports whether the next read would hit the end, not
            // whether anything was read before.
            return reader.Peek() == -1;
        }
    }

    public override bool EndOfInput
    {
        get
        {
            return endOfInput;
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
