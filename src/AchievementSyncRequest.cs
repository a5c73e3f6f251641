/*
 * Submits every achievement that still needs submitting and then loads the award list. The
 * constructor rejects a null list and adds one child request for each achievement flagged
 * NeedsSubmit. It then adds an award-list request last and subscribes OnAwardListLoaded to its
 * result event.
 */
#define TRACE
using System;
using Pridavex.GarneMex.API.Model;

internal sealed partial class AchievementSyncRequest : u
{
    public AchievementSyncRequest(Game game, User user, AchievementList achievementList, StateLock stateLock) : base(game, user, stateLock)
    {
        if (achievementList == null)
        {
            throw new ArgumentNullException("achievementList");
        }
        this.aad(achievementList);
        this.nk(Range.Zero);
        foreach (Achievement achievement in achievementList.Achievements)
        {
            if (achievement.NeedsSubmit)
            {
                en request = new en(game, user, achievement, stateLock);
                this.__n756ba089855ad5a3459d3756(request);
                TraceLog.WriteMessage("Created request for achievement " + achievement.Award.ID + " as target.");
            }
        }
        bw awardRequest = new bw(game, user, achievementList.AwardList, stateLock);
        awardRequest.mq(new EventHandler<hn>(this.OnAwardListLoaded));
        this.__n756ba089855ad5a3459d3756(awardRequest);
    }
    private void OnAwardListLoaded(object sender, hn e)
    {
        // Results for which bfn() is false are ignored, so nl is not called and nothing is stored.
        if (!e.bfn())
        {
            return;
        }
        // The result's source must be a bw; any other type, or null, skips the store.
        bw awardRequest = e.ajn() as bw;
        if (awardRequest != null)
        {
            TraceLog.WriteMessage("Storing award list of achievements controller.");
            this.nl(awardRequest.bac());
        }
    }
}
