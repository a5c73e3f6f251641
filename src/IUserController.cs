using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Updates the profile picture of the session's user: the image source it comes from, or an
	/// uploaded image of PridavexClientStatus.ExpectedProfileImageWidth x Height pixels.
	/// </summary>
	public interface IUserController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when an update succeeds, after User has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IUserController>> UserUpdated;

#endregion

#region properties

		/// <summary>
		/// Gets the user as the server returned it after the last update.
		/// </summary>
		User User
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Sets where the user's image comes from, for example a connected social network.
		/// </summary>
		void UpdateImageSource(UserImageSource imageSource);

		/// <summary>
		/// Uploads the bitmap as the user's image.
		/// </summary>
		void UploadImage(System.Windows.Media.Imaging.WriteableBitmap bitmap);

		/// <summary>
		/// Uploads the texture as the user's image.
		/// </summary>
		void UploadImage(Microsoft.Xna.Framework.Graphics.Texture2D texture);

#endregion
	}
}
