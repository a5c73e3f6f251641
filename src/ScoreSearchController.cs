using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal sealed class ScoreSearchController : ControllerBase, IRequestController, IRequestListController, IRequestPageableListController, IScoresController, IScoreSearchListProvider
{
  public ScoreSearchController(PridavexClient client) : base(client)
  {
  }

  protected override void ApplyScoreSearchResult(RequestBase request, PridavexError error)
  {
    base.ApplyScoreSearchResult(request, error);
    if (request != null)
    {
      RangeScoreRequest scoresUpdate = (RangeScoreRequest) request;
      this.SetResult((ScoreSearchList) scoresUpdate.GetSearchList());
      this.SetResult(scoresUpdate.GetScore());
      this.SetResult(scoresUpdate.GetRank());
      if (!scoresUpdate.IsFinished())
      {
        Log.WriteInfo(StringTable.Get(-1558446306));
        return;
      }
    }
    else
    {
      this.SetResult((ScoreSearchList) null);
      this.SetResult((Score) null);
      this.SetResult(int.MinValue);
    }
  }
}
