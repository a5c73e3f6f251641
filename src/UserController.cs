/*
 * Turns image changes for the session user into UserRequestWriter requests and keeps the user from
 * the last finished one. Both upload overloads mark the request as a Pridavex image and pass the
 * width and height from the client status with the bitmap or texture. When HandleRequestResult
 * receives a finished user request, it stores the user, hands that user to the session if it owns
 * the current session, and raises UserUpdated.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Updates the session user's image (UserRequestWriter). An uploaded image is scaled to the size
/// PridavexClientStatus expects and sent as Pridavex image data. The user the server returns
/// replaces the session's user.
/// </summary>
internal sealed class UserController : AuthControllerBase, IUserController
{
	private EventHandler<RequestControllerEventArgs<IUserController>> userUpdated;

	private User user;

	public UserController(PridavexClient client) : base(client)
	{
	}

	/// <summary>
	/// Subscriptions change under a lock on this instance, so two threads adding handlers at once
	/// do not lose one of them.
	/// </summary>
	public event EventHandler<RequestControllerEventArgs<IUserController>> UserUpdated
	{
		add
		{
			lock (this)
			{
				this.userUpdated += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.userUpdated -= value;
			}
		}
	}

	public User User
	{
		get
		{
			return this.user;
		}
	}

	public void UpdateImageSource(UserImageSource imageSource)
	{
		this.StartRequest(this.CreateRequest(imageSource));
	}

	public void UploadImage(System.Windows.Media.Imaging.WriteableBitmap bitmap)
	{
		UserRequestWriter request = this.CreateRequest(UserImageSource.Pridavex);
		request.SetImage(bitmap, UserPicture.SHA1, this.Client.Status.ExpectedProfileImageWidth, this.Client.Status.ExpectedProfileImageHeight);
		this.StartRequest(request);
	}

	public void UploadImage(Microsoft.Xna.Framework.Graphics.Texture2D texture)
	{
		UserRequestWriter request = this.CreateRequest(UserImageSource.Pridavex);
		request.SetImage(texture, UserPicture.SHA1, this.Client.Status.ExpectedProfileImageWidth, this.Client.Status.ExpectedProfileImageHeight);
		this.StartRequest(request);
	}

	private UserRequestWriter CreateRequest(UserImageSource imageSource)
	{
		return new UserRequestWriter(this.Client.Game, this.Session.Device, this.Session.User, imageSource, this.Client.GameConnection);
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		UserRequestWriter userRequest = request as UserRequestWriter;
		if (userRequest != null)
		{
			// The user the server returned is preferred; without one, the user the request was
			// built with is kept.
			this.user = userRequest.GetUpdatedUser() ?? userRequest.GetUser();
			// The session's user is replaced only by a user that owns the current session.
			if (this.user != null && this.user.OwnsCurrentSession)
			{
				this.Session.SetUser(this.user);
			}
			this.RaiseEvent(this.userUpdated);
			return;
		}

		// A result from any other request type clears the stored user and raises no event.
		this.user = null;
	}
}
