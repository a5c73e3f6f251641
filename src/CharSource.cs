/// <summary>
/// Base of the character readers the JSON helpers work on. Read advances by one character and
/// remembers it, so Current() is the character last read ('\0' before the first read and at the
/// end). EOT and IsAtEnd() both report that the input is used up.
/// </summary>
internal abstract class CharSource
{
	private char current;
	private int position;

	/// <summary>
	/// Reads the next character; '\0' once the input is used up.
	/// </summary>
	public abstract char ReadNext();

	public abstract bool EndOfInput { get; }

	public char Read()
	{
		current = ReadNext();
		if (!EndOfInput)
		{
			position++;
		}
		return current;
	}

	public char Current()
	{
		return current;
	}

	public bool EOT
	{
		get
		{
			return EndOfInput;
		}
	}

	public bool IsAtEnd()
	{
		return EndOfInput;
	}

	/// <summary>
	/// Number of characters read so far, for error messages.
	/// </summary>
	public int Position
	{
		get
		{
			return position;
		}
	}
}
