/*
 * Fetches a game's award list. BuildPath composes the request context from string-table entries
 * around the game ID. ParseAwards reads the awards field of the response body into an AwardList
 * and finishes successfully. HandleError turns the one server error for a game without a released
 * achievement list into a successful result holding an AwardList.
 */
using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal sealed class GameAwardsRequest : ServerRequest
{
    #region Fields

    private AwardList awards;

    #endregion

    #region Constructors

    public GameAwardsRequest(Game game, User user, IGameConnection connection)
        : base(game, user, false, connection)
    {

    }

    #endregion

    #region Properties

    public AwardList GetAwards()
    {
        return this.awards;
    }
    private void SetAwards(AwardList awards)
    {
        this.awards = awards;
    }

    #endregion

    #region Overridden Methods

    protected override void BuildPath()
    {
        this.SetContext(StringTable.Get(-1558461868) + this.GetGame().ID + StringTable.Get(-1558461193));
    }

    protected override void ParseAwards(IResponse response)
    {
        IJsonValue body = response.GetBody();

        if (body != null && body.Contains(StringTable.Get(-1558461243)))
        {
            this.SetAwards(new AwardList(body[StringTable.Get(-1558461243)]));
        }

        // Finishes with success even when the body is null or lacks the field, in which case
        // GetAwards stays null.
        Exit(RequestState.FinishedWithSuccess);
    }

    protected override RequestStepResult HandleError(IResponse response, ref ServerError serverError)
    {
        if (serverError.GetStatusCode() == StatusCode.IncompatibleParameters && serverError.GetErrorCode() == ErrorCode.GameWithoutReleasedAchievementList)
        {
            // Builds the AwardList from the same key with null for the other arguments, so callers
            // get an object rather than null.
            this.SetAwards(new AwardList(StringTable.Get(-1558461243), null, null));

            return RequestStepResult.FinishWithSuccess;
        }

        return base.HandleError(response, ref serverError);
    }

    #endregion
}
