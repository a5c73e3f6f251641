using Pridavex.GarneMex.API.Model;

internal sealed class ChallengeAcceptAction : RequestBase
{
	protected override RequestStepResult ExecuteChallengeAccept()
	{
		if (GetDevice() == null || !GetDevice().IsPersisted())
		{
			return RequestStepResult.FinishWithFailure;
		}
		if (GetChallenge() == null)
		{
			return RequestStepResult.FinishWithFailure;
		}

		// A challenge that exists only locally (not persisted, Created, with no contender score)
		// is accepted on the client without a server call, and only by its own contender.
		if (!GetChallenge().IsPersisted() && GetChallenge().State == ChallengeState.Created && GetChallenge().ContenderScore == null)
		{
			if (GetChallenge().Contender != null && GetChallenge().Contender.OwnsCurrentSession)
			{
				Log.WriteInfo(StringTable.Get(-1558462227));
				SetChallenge(new Challenge(GetChallenge(), GetUser(), (Score)null, (User)null, (Score)null));
				return RequestStepResult.FinishWithSuccess;
			}
			Log.WriteInfo(StringTable.Get(-1558462198));
			return RequestStepResult.FinishWithFailure;
		}

		return base.ExecuteChallengeAccept();
	}
}
