/*
 * Builds scores from the array under one key in the body. The entries are numbered upward from the
 * requested range's location, and the request's own score (GetScore) is placed at its rank, which
 * moves each later entry one rank down. Any own score that falls outside the returned ranks is
 * left out.
 */
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Builds the list of scores of a range, placing the given score at its rank.
/// </summary>
internal sealed partial class RangeScoreRequest : ControllerRequest
{
    protected override IList CreateItemList(IResponse response)
    {
        List<Score> scores = new List<Score>();

        Log.WriteInfo(StringTable.Get(-1558448040));
        if (response.GetBody() != null && response.GetBody().Contains(StringTable.Get(-1558447952)))
        {
            ulong rank = (ulong)GetRange().Location;
            // When the own score's rank equals the range location, numbering starts one lower so
            // that the first entry takes that rank and the own score is placed first. A rank of 0
            // never matches.
            if (GetScore() != null && GetScore().Rank != 0 && rank == GetScore().Rank)
            {
                rank--;
            }
            Score score;
            foreach (IJsonValue item in response.GetBody()[StringTable.Get(-1558447952)].ArrayItems)
            {
                score = new Score(item[StringTable.Get(-1558465794)], GetUser(), ++rank);
                // Example: location 5 and own rank 6. The first entry gets rank 6, so the own
                // score is added at 6, that entry becomes 7, and each later entry is numbered one
                // higher. An entry with the own score's ID keeps its place instead.
                if (GetScore() != null && GetScore().Rank == rank && !score.HasIdenticalID(GetScore().ID))
                {
                    scores.Add(GetScore());
                    scores.Add(new Score(score, GetUser(), ++rank));
                    Log.WriteInfo(StringTable.Get(-1558447995) + GetScore().Rank);
                }
                else
                {
                    scores.Add(score);
                }
            }

            // After the last entry, an own score ranked just below it is appended at the end, for
            // example at rank 4 after three entries starting from location 0.
            ++rank;
            if (GetScore() != null && GetScore().Rank == rank)
            {
                scores.Add(GetScore());
                Log.WriteInfo(StringTable.Get(-1558447995) + GetScore().Rank);
            }
        }
        return scores;
    }
}
