/*
 * After the base applies a score search result, copies the range request's search list, score and
 * mode into the controller. When there is no request, all three are reset: null list, null score
 * and the invalid mode.
 */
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
      // A non-null request must be a RangeScoreRequest; any other type throws InvalidCastException
      // here.
      RangeScoreRequest rangeRequest = (RangeScoreRequest) request;
      this.SetSearchList((ScoreSearchList) rangeRequest.GetSearchList());
      this.SetScore(rangeRequest.GetScore());
      this.SetMode(rangeRequest.GetMode());
      // An unfinished request keeps the values copied above and only logs.
      if (!rangeRequest.IsFinished())
      {
        Log.WriteInfo(StringTable.Get(-1558446306));
        return;
      }
    }
    else
    {
      this.SetSearchList(null);
      this.SetScore(null);
      this.SetMode(Constants.InvalidMode);
    }
  }
}
