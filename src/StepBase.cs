using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;

internal partial class StepBase : IDisposable
{
#region methods

	/// <summary>
	/// Parses the body and dispatches it. A JSON array is a batch: each element is dispatched
	/// separately, with the same handler and HTTP status.
	/// </summary>
	[DebuggerStepThrough]
	private void HandleResponse(RequestHandler handler, HttpResponse response)
	{
		IJsonValue json = null;
		try
		{
			json = ResponseParser.Parse(response.GetContent());
			OnResponseReceived(new ConnectionArgs(this, response.GetStatusCode(), response.GetStatusDescription(), response.GetContent(), json, (IResponse)null));
		}
		catch (RequestException exception)
		{
			OnFailure(new ConnectionArgs(this, response.GetStatusCode(), response.GetStatusDescription(), response.GetContent(), exception));
		}

		// A body that yields no JSON cannot be dispatched. It is reported as NoContent instead of
		// the real status.
		if (json == null)
		{
			Log.WriteError(StringTable.Get(-1558471943));
			OnFailure(new ConnectionArgs(this, HttpStatusCode.NoContent, StringTable.Get(-1558471895)));
			return;
		}

		if (json.IsArray())
		{
			foreach (IJsonValue item in json.ArrayItems)
			{
				HandleResponse(handler, response.GetStatusCode(), response.GetStatusDescription(), item, response.GetContent());
			}
		}
		else
		{
			HandleResponse(handler, response.GetStatusCode(), response.GetStatusDescription(), json, response.GetContent());
		}
	}

	/// <summary>
	/// Routes one JSON object by its type field. Any exception, including the ServiceExceptions
	/// thrown here, ends in OnFailure with its message appended to statusText.
	/// </summary>
	[DebuggerStepThrough]
	private void HandleResponse(RequestHandler handler, HttpStatusCode status, string statusText, IJsonValue json, string content)
	{
		try
		{
			string type = json[StringTable.Get(-1558472077)].StringValue;
			IResponse result = null;

			if (string.IsNullOrEmpty(type))
			{
				throw new ServiceException(StringTable.Get(-1558472428));
			}

			// Only replies belonging to a pending handler are checked against the expected type
			// and request id. Pushes skip both checks.
			bool isReply = handler != null && type.StartsWith(StringTable.Get(-1558472327), StringComparison.Ordinal);
			if (isReply && type != handler.GetExpectedType())
			{
				throw new ServiceException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558472371), type), handler, null, json);
			}
			if (isReply && handler.GetRequestId() != json[StringTable.Get(-1558472257)].StringValue)
			{
				throw new ServiceException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558472316), handler.GetRequestId(), json[StringTable.Get(-1558472257)].StringValue), handler, null, json);
			}

			if (type == StringTable.Get(-1558472197))
			{
				ProfileResponse profile = new ProfileResponse(json);
				result = profile;
				if (profile.IsSuccess())
				{
					SetClientId(result.GetClientId());
					// A successful profile without a client id counts as an error, so OnLoggedIn
					// is only raised once a client id is set.
					if (string.IsNullOrEmpty(ClientID))
					{
						throw new ServiceException(StringTable.Get(-1558472235), handler, profile, json);
					}
					OnLoggedIn(new ConnectionArgs(this, status, statusText, content, json, profile));
				}
				else
				{
					SetClientId(null);
					OnLoginFailed(new ConnectionArgs(this, result.IsSuccess() ? HttpStatusCode.OK : HttpStatusCode.BadRequest, null, content, json, result));
				}
			}

			if (type == StringTable.Get(-1558471111))
			{
				result = new IResponse(json);
				// State is cleared before OnLoggedOut so that handlers already see the session as
				// logged out.
				loadState = LoadState.None;
				SetClientId(null);
				OnLoggedOut(new ConnectionArgs(this, result.IsSuccess() ? HttpStatusCode.OK : HttpStatusCode.BadRequest, null, content, json, result));
			}

			if (type == StringTable.Get(-1558471152))
			{
				ListAddResponse added = new ListAddResponse(json);
				result = added;
				if (added.IsSuccess())
				{
					registeredTypes.Add(added.GetAddedType());
				}
			}

			if (type == StringTable.Get(-1558471062))
			{
				ListRemoveResponse removed = new ListRemoveResponse(json);
				result = removed;
				if (removed.IsSuccess())
				{
					registeredTypes.Remove(removed.GetRemovedType());
				}
			}

			// Types registered by earlier list-add responses are pushes. They raise OnPushReceived
			// and still reach HandleResult.
			if (registeredTypes.Contains(type))
			{
				result = new IResponse(json);
				OnPushReceived(new ConnectionArgs(this, status, statusText, content, json, result));
			}

			if (result == null)
			{
				result = CreateResponse(json);
			}

			if (!HandleResult(handler, result))
			{
				OnUnhandledResponse(new ConnectionArgs(this, status, statusText, content, json, result));
			}
		}
		catch (Exception exception)
		{
			Log.WriteError(exception);
			string message = string.Concat(statusText, StringTable.Get(-1558471102), exception.Message, StringTable.Get(-1558471006));
			OnFailure(new ConnectionArgs(this, status, message, content, json));
		}
	}

	protected virtual bool HandleResult(RequestHandler handler, IResponse response)
	{
		if (handler != null)
		{
			handler.ProcessResult(response);
		}
		else
		{
			Log.WriteError(StringTable.Get(-1558470998));
		}
		return false;
	}

#endregion
}
