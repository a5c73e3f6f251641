/*
 * Unit checks of model types that need no server: Money arithmetic and comparison in hundredths,
 * User identity and ordering, Range parsing and bounds, and a ScoreFormatter built from
 * configuration content.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;
using Range = Pridavex.GarneMex.API.Model.Range;

public class ModelTests
{
	[Fact]
	public void MoneyArithmeticKeepsCurrencyAndHundredths()
	{
		// Money(12, 34, "usd") is 12 units and 34 hundredths, and adding 5 gives 17.34. That
		// equals Money(1734, "USD"), so the two-argument form counts hundredths and currency case
		// does not affect equality.
		Money sum = new Money(12, 34, "usd") + 5;
		Assert.Equal(17.34, sum.Value, 6);
		Assert.Equal("USD", sum.Currency.ToUpperInvariant());
		Assert.True(sum == new Money(1734, "USD"));
		Assert.Equal(17.0, (sum - new Money(34, "usd")).Value, 6);
		Assert.True(new Money(100, "USD") < new Money(101, "usd"));
		// Adding 0.29 to zero gives 29 hundredths, and subtracting it from 100 hundredths gives
		// 71, so double operands are taken as whole hundredths.
		Assert.True((new Money(0, "USD") + 0.29) == new Money(29, "USD"));
		Assert.True((new Money(100, "USD") - 0.29) == new Money(71, "USD"));
	}

	[Fact]
	public void MoneyRefusesMixedCurrenciesAndNulls()
	{
		Assert.Throws<ArgumentOutOfRangeException>(() => new Money(100, "USD") + new Money(100, "EUR"));
		Assert.Throws<ArgumentNullException>(() => (Money)null + 1);
		// A hundredths part of 100 is out of range; it has to stay below 100.
		Assert.Throws<ArgumentOutOfRangeException>(() => new Money(1, 100, "USD"));
		Assert.False(new Money(0, "USD").Equals((object)null));
		Assert.False(new Money(0, "USD").Equals((object)"none"));
		// Equals with a double compares the amount, so 150 hundredths equals 1.5.
		Assert.True(new Money(150, "USD").Equals((object)1.5));
	}

	[Fact]
	public void EntitiesWithIdsOfOtherCaseAreOneAndEntitiesWithoutIdsSortAlike()
	{
		// Ids that differ only in case count as one user in a HashSet. Users with null ids compare
		// equal to each other and sort before a user that has an id.
		Assert.Single(new System.Collections.Generic.HashSet<User> { new User("Player-7"), new User("player-7") });
		User first = new User((string)null);
		Assert.Equal(0, first.CompareTo(first));
		Assert.Equal(0, first.CompareTo(new User((string)null)));
		Assert.Equal(-1, first.CompareTo(new User("player-7")));
	}

	/// <summary>
	/// The forms are brackets with a comma, braces with a colon and parentheses with a space.
	/// Contains includes both ends, so [5,3] contains 5 and 8 but not 9.
	/// </summary>
	[Theory]
	[InlineData("[5,3]", 5, 3)]
	[InlineData("{10:20}", 10, 20)]
	[InlineData("(-2, 4)", -2, 4)]
	public void RangeParsesItsForms(string text, long location, int length)
	{
		Range range = Range.Parse(text);
		Assert.Equal(location, range.Location);
		Assert.Equal(length, range.Length);
		Assert.Equal(location + length, range.RightBound);
		Assert.True(range.Contains(location) && range.Contains(location + length) && !range.Contains(location + length + 1));
	}

	[Theory]
	[InlineData("0:")]
	[InlineData("[5 3)")]
	[InlineData("1 2 3")]
	[InlineData("[5,3]x")]
	public void RangeRefusesMalformedText(string text)
	{
		Range range;
		Assert.False(Range.TryParse(text, out range));
	}

	[Fact]
	public void ScoreFormattedFromFormatterContent()
	{
		string content = string.Join("\n",
			"_-1558469800=%r%R on %l (%m)",
			"_-1558470565= pts",
			"_-1558470621=%m:%0s.%0q",
			"_-1558469673=%t",
			"_-1558469708=%l / %m",
			"_-1558469747=%T",
			"0=Easy",
			"1=Hard",
			"_-15584704680=Arcade");
		ConfigurationBuilder builder = new ConfigurationBuilder()
			.SetGame("game", new Version(1, 0), "game1", "secret", "USD", 2)
			.SetScoreFormatterContent(content);
		ScoreFormatter formatter = builder.BuildConfiguration().ScoreFormatter;

		// The asserted strings show the rounding: 1234.4 prints as 1234, and 125.5 prints as
		// 2:05.50, that is minutes with seconds and hundredths zero-padded.
		Assert.Equal("1234 pts on Hard (Arcade)", formatter.Format(new Score(1234.4, 0, 0, 1)));
		Assert.Equal("2:05.50", formatter.Format(new Score(125.5, 0, 1, 0), ScoreFormat.ScoreOnly));
		// %T is the same pattern written verbose.
		Assert.Equal("02:05.50", formatter.Format(new Score(125.5, 0, 1, 0), ScoreFormat.LevelOnly));
		Assert.Equal("7 / 1", formatter.Format(new Score(3, 0, 1, 7), ScoreFormat.LevelAndMode));
	}
}
