/*
 * Checks JsonText parsing and DocumentWriter output. A document with escapes, mixed array values
 * and a ulong at its maximum is read and copied into a new object by WriteValue. The result is
 * parsed again and compared through ToString, and each malformed text must throw FormatException.
 */
using System;
using Xunit;

public class JsonTests
{
	[Fact]
	public void DocumentParsedAndWrittenBack()
	{
		IJsonValue v = JsonText.Parse("{\"name\":\"a\\\"b\\u00e9\",\"list\":[1,2.5,true,null,{\"k\":[]}], \"big\": 18446744073709551615}");
		Assert.Equal("a\"b\u00e9", v["name"].StringValue);
		Assert.Equal(1, v["list"][0].Int32Value);
		Assert.Equal(2.5, v["list"][1].DoubleValue);
		Assert.True(v["list"][2].BooleanValue);
		Assert.True(v["list"][3].IsNull);
		Assert.Equal(ulong.MaxValue, v["big"].UInt64Value);
		Assert.True(v.Contains("list") && v["list"].IsArray() && !v.Contains("other"));
		// The two-argument indexer gives the supplied default when the key is missing.
		Assert.Equal("dflt", v["missing", "dflt"].StringValue);

		string text;
		using (DocumentWriter w = new DocumentWriter(false))
		{
			using (w.BeginObject())
			{
				w.WriteProperty("when", new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc));
				w.WritePropertyName("copy");
				w.WriteValue(v);
				using (w.BeginArray("items"))
				{
					w.WriteValue(1);
					using (w.BeginObject()) { w.WriteProperty("ok", true); }
				}
			}
			text = w.ToString();
		}
		IJsonValue back = JsonText.Parse(text);
		Assert.Equal(v.ToString(), back["copy"].ToString());
		Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), back["when"].DateTimeValue.ToUniversalTime());
		Assert.True(back["items"][1]["ok"].BooleanValue);
	}

	/// <summary>
	/// The cases are an unclosed object, a missing colon, an unclosed array and a raw line break
	/// inside a string.
	/// </summary>
	[Theory]
	[InlineData("{\"a\":1")]
	[InlineData("{\"a\" 1}")]
	[InlineData("[1,2")]
	[InlineData("\"line\nbreak\"")]
	public void MalformedTextIsRefused(string text)
	{
		Assert.Throws<FormatException>(() => JsonText.Parse(text));
	}
}
