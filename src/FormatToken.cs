/// <summary>
/// The settings a score formatter reads. The first block are the keyed settings of ScoreFormatter;
/// the second block are the names the formatter pieces (FormatHandlerFactory, DelegatingAppender,
/// SymbolAppender) use for the same settings.
/// </summary>
internal enum FormatToken
{
	// Patterns for the ScoreFormat values, parsed with the score letters (%r %R %q %Q %l %L %m %M %S %t %T).
	Default,
	ScoreOnly,
	LevelAndMode,
	LevelOnly,
	ModeOnly,
	ScoreAndLevel,

	// Pattern for a result shown as time, parsed with the time letters (%h %m %s %q, each optionally
	// preceded by 0). ScoreVerbose is the same pattern with every part written with two digits; both read
	// one key.
	Score,
	ScoreVerbose,

	// Plain texts.
	Number,
	NoMode,
	NoLevel,
	Prefix,
	Suffix,
	Tally,

	// %t and %T delegate to the time pattern of the result, plain and verbose.
	Time = Score,
	TimeSpan = ScoreVerbose,

	// Texts appended by %R (after the result), %Q (minor result), %L (level) and %M (mode).
	Result = Tally,
	Query = Number,
	Limit = NoLevel,
	Mode = NoMode,
}
