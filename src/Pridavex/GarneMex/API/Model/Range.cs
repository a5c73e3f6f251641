/*
 * Range is an immutable span made of a long start position and an int length, with an inclusive
 * right bound at start plus length. It compares by value through Equals and the == and !=
 * operators. It prints in several bracketed or bare forms chosen by a format code. It parses text
 * holding two numbers, optionally wrapped in one matching pair of brackets and split by at most
 * one colon and one comma, and TryParse turns any parse failure into a false result.
 */
using System;
using System.Collections.Generic;
namespace Pridavex.GarneMex.API.Model
{
/// <summary>Range</summary>
public sealed class Range : System.IEquatable<Range>
{
private readonly long _location;
private readonly int _length;

/// <summary>Range.Range</summary>
/// <param name="location">A System.Int32 value</param>
/// <param name="length">A System.Int32 value</param>
public Range(int location, int length)
{
// The int location is widened to long, so Range(5, 3) and Range(5L, 3) hold the same values and
// compare equal.
this._location = location;
this._length = length;
}

/// <summary>Range.Range</summary>
/// <param name="location">A System.Int64 value</param>
/// <param name="length">A System.Int32 value</param>
public Range(long location, int length)
{
this._location = location;
this._length = length;
}

/// <summary>Gets Zero value.</summary>
public static readonly Range Zero = new Range(0, 0);

/// <summary>Gets Location value.</summary>
public long Location
{
get
{
return this._location;
}
}

/// <summary>Gets Length value.</summary>
public int Length
{
get
{
return this._length;
}
}

/// <summary>Gets LeftBound value.</summary>
public long LeftBound
{
get
{
return this.Location;
}
}

/// <summary>Gets RightBound value.</summary>
public long RightBound
{
get
{
// Computed as location plus length, so Range(5, 3) gives 8, and a negative length puts it left of
// the location.
return this.Location + this.Length;
}
}

/// <summary>Range.Contains</summary>
/// <param name="value">A System.Int32 value</param>
public bool Contains(int value)
{
// Both ends are inclusive: Range(5, 3) contains 5 through 8, so Contains(8) is true and
// Contains(9) is false.
return value >= this.Location && !(value > this.RightBound);
}

/// <summary>Range.Contains</summary>
/// <param name="value">A System.Int64 value</param>
public bool Contains(long value)
{
return value >= this.Location && !(value > this.RightBound);
}

/// <summary>Range.ToString</summary>
public override string ToString()
{
// With no format code the braced L form is used, e.g. {Location=5 Length=3} for Range(5, 3).
return this.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
}

/// <summary>Range.ToString</summary>
/// <param name="format">A System.String value</param>
public string ToString(string format)
{
return this.ToString(format, null);
}

/// <summary>Range.ToString</summary>
/// <param name="format">A System.String value</param>
/// <param name="provider">A System.IFormatProvider value</param>
public string ToString(string format, IFormatProvider provider)
{
// A null provider falls back to the invariant culture; only the R form passes the provider on,
// while the other forms use the numbers' own ToString.
if (provider == null)
{
provider = System.Globalization.CultureInfo.InvariantCulture;
}

if (string.IsNullOrEmpty(format) || format == "L" || format == "l")
{
return "{Location=" + this.Location.ToString() + " Length=" + this.Length.ToString() + "}";
}

if (format == "F" || format == "f")
{
return "(Location=" + this.Location.ToString() + " Length=" + this.Length.ToString() + ")";
}

if (format == "B" || format == "b")
{
return "[Location=" + this.Location.ToString() + " Length=" + this.Length.ToString() + "]";
}

if (format == "R" || format == "r")
{
// For Range(5, 3) this gives [(5)-3].
return string.Format(provider, "[({0})-{1}]", this.Location, this.Length);
}

if (format == "L1" || format == "l1")
{
// L1 and L2 return just one bare number, the location or the length.
return this.Location.ToString();
}

if (format == "L2" || format == "l2")
{
return this.Length.ToString();
}

// Any code not matched above throws instead of falling back to a default form.
throw new FormatException("Unknown format.");
}

/// <summary>Range.Equals</summary>
/// <param name="obj">A System.Object value</param>
public override bool Equals(Object obj)
{
Range other = obj as Range;
// A non-Range argument becomes null through the as cast, which Equals(Range) turns into false.
return this.Equals(other);
}

/// <summary>Range operator ==</summary>
/// <param name="left">A Pridavex.GarneMex.API.Model.Range value</param>
/// <param name="right">A Pridavex.GarneMex.API.Model.Range value</param>
public static bool operator ==(Range left, Range right)
{
// The same reference, including both null, is equal, and exactly one null is unequal; this also
// stops Equals(Range) from recursing when it compares other with null through this operator.
if (object.ReferenceEquals(left, right))
{
return true;
}

if ((object)left == null || (object)right == null)
{
return false;
}

return left.Equals(right);
}

/// <summary>Range operator !=</summary>
/// <param name="left">A Pridavex.GarneMex.API.Model.Range value</param>
/// <param name="right">A Pridavex.GarneMex.API.Model.Range value</param>
public static bool operator !=(Range left, Range right)
{
return !(left == right);
}

/// <summary>Range.Equals</summary>
/// <param name="other">A Pridavex.GarneMex.API.Model.Range value</param>
public bool Equals(Range other)
{
if (other == null)
{
return false;
}

// Only location and length take part, matching the fields GetHashCode mixes.
return this.Location == other.Location && this.Length == other.Length;
}

/// <summary>Range.GetHashCode</summary>
public override int GetHashCode()
{
// Length is widened to long before the XOR and the result is truncated to int, so Range(5, 3)
// hashes to 5 ^ 3 = 6.
return (int)(this.Location ^ this.Length);
}

/// <summary>Range.Parse</summary>
/// <param name="text">A System.String value</param>
/// <exception cref="System.FormatException" />
public static Range Parse(string text)
{
// Null and empty text are rejected up front with a FormatException.
if (string.IsNullOrEmpty(text))
{
throw new FormatException("Empty String is not a valid for parsing");
}

CharSource enumerator = new StringCharSource(text);
System.Text.StringBuilder number = new System.Text.StringBuilder();
long location = 0L;
int length = 0;
// container holds the bracket that is currently open, or '\0' when none is; closedContainer
// records that a bracketed group has already ended, so only one group is allowed.
char container = '\0';
bool closedContainer = false;
bool hasColon = false;
bool hasComma = false;
int parsedNumbers = 0;
while (!enumerator.IsAtEnd())
{
JsonText.SkipWhitespace(enumerator);
// A sign or digit starts a number: the first one read becomes the location, the second the length,
// and a third throws.
if (enumerator.Current() == '-' || enumerator.Current() == '+' || char.IsDigit(enumerator.Current()))
{
if (parsedNumbers >= 2)
{
throw new FormatException("Too many numbers");
}

// The builder is cleared and seeded with the current character before ReadNumber appends the rest
// of the number.
number.Remove(0, number.Length);
number.Append(enumerator.Current());
JsonText.ReadNumber(enumerator, number);
if (parsedNumbers == 0 && !NumberParser.TryParse(number.ToString(), out location))
{
throw new FormatException("Failed to parse the Location");
}

if (parsedNumbers == 1 && !NumberParser.TryParse(number.ToString(), out length))
{
throw new FormatException("Failed to parse the Length");
}

parsedNumbers++;
}

if (enumerator.Current() == '{' || enumerator.Current() == '[' || enumerator.Current() == '(')
{
// An opening bracket is accepted only when none is open and none has closed before, so nesting
// such as [( is malformed.
if (container == '\0')
{
if (closedContainer)
{
throw new FormatException("Range was already parsed");
}

container = enumerator.Current();
}
else
{
throw new FormatException("Malformed Range");
}
}
else
{
if (enumerator.Current() == '}' || enumerator.Current() == ']' || enumerator.Current() == ')')
{
if (container == '\0')
{
throw new FormatException("Malformed Range");
}

// The closing bracket must match the opening one, and both numbers must already be read, so [5]
// fails with Not enough numbers.
if (container == '{' && enumerator.Current() != '}' || (container == '[' && enumerator.Current() != ']' || (container == '(' && enumerator.Current() != ')')))
{
throw new FormatException("Malformed Range");
}

container = '\0';
closedContainer = true;
if (parsedNumbers != 2)
{
throw new FormatException("Not enough numbers");
}
}
else
{
// The colon and the comma are optional separators, and each may appear at most once in the whole
// text.
if (enumerator.Current() == ':')
{
if (hasColon)
{
throw new FormatException("Malformed Range");
}

hasColon = true;
}
else
{
if (enumerator.Current() == ',')
{
if (hasComma)
{
throw new FormatException("Malformed Range");
}

hasComma = true;
}
else
{
// Any other non-whitespace character fails the parse.
if (!char.IsWhiteSpace(enumerator.Current()) && !enumerator.IsAtEnd())
{
throw new FormatException("Invalid Character");
}
}
}
}
}
}

// After the loop two numbers are required and any opened bracket must be closed, so [5,3 fails.
if (parsedNumbers < 2)
{
throw new FormatException("Not enough Numbers");
}

if (container != '\0')
{
throw new FormatException("The Container wasnt closed");
}

return new Range(location, length);
}

/// <summary>Range.TryParse</summary>
/// <param name="text">A System.String value</param>
/// <param name="value">A Pridavex.GarneMex.API.Model.Range value</param>
public static bool TryParse(string text, out Range value)
{
// Every exception from Parse, including null or empty text, yields false with value set to null.
try
{
value = Range.Parse(text);
return true;
}
catch
{
value = null;
return false;
}
}
}
}
