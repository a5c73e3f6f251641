using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Creates scores of the session's user. Score has no public constructor, so scores to submit
	/// come from here.
	/// </summary>
	public interface IScoreProvider
	{
		/// <summary>
		/// Creates a score of the session's user with the given result, minor result, mode and level.
		/// </summary>
		Score CreateScore(double result, double minorResult, int mode, int level);

		/// <summary>
		/// Creates a score whose result is a time span, stored in seconds.
		/// </summary>
		Score CreateScore(TimeSpan result, double minorResult, int mode, int level);

		/// <summary>
		/// Creates a score whose minor result is a time span, stored in seconds.
		/// </summary>
		Score CreateScore(double result, TimeSpan minorResult, int mode, int level);

		/// <summary>
		/// Creates a score with a context of additional values.
		/// </summary>
		Score CreateScore(double result, double minorResult, int mode, int level, Context context);
	}
}
