/*
 * Formats a score into the given StringBuilder, with the score definitions at hand.
 */
using System.Text;
using Pridavex.GarneMex.API.Model;

internal interface IScoreFormatter {
	void Format(IScoreDefinitions definitions, Score score, StringBuilder builder);
}
