/*
 * Tests user search and profile pictures against the StandIn server, each player being an
 * authenticated client with its own storage subfolder, so each registers as a separate user.
 * Search and Update create a controller and block through StandIn.Run until its success event or
 * RequestFailed, then hand the controller back for its results or Error. Uploaded pictures are
 * fetched again through the client's IHttpProvider, and their JPEG header is read by JpegSize.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Graphics;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;

public class UserTests
{
	[Fact]
	public void UsersFindEachOtherByLoginPrefixAndExactLogin()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient a = Player(standIn, "a"))
		using (PridavexClient b = Player(standIn, "b"))
		using (PridavexClient other = Player(standIn, "other", "other-game", "other-secret"))
		{
			// The game's users only: the player of the other game is left out.
			IUsersController byPrefix = Search(b, c => c.LoadUsers("PLAY", new UsersControllerSearchOptions(UserSearchType.ByLogin, SearchOperator.Prefix, false, 10)));
			Assert.Null(byPrefix.Error);
			// Both sides are sorted, so only the set of IDs is checked, not the order the search
			// returned.
			Assert.Equal(new[] { a.Session.User.ID, b.Session.User.ID }.OrderBy(id => id), byPrefix.Users.Select(user => user.ID).OrderBy(id => id));
			Assert.False(byPrefix.IsOverLimit);

			IUsersController byLogin = Search(a, c => c.LoadUser(b.Session.User.Login));
			Assert.Equal(b.Session.User.ID, Assert.Single(byLogin.Users).ID);

			// LoadUser searches all users.
			Assert.Equal(other.Session.User.ID, Assert.Single(Search(a, c => c.LoadUser(other.Session.User.Login)).Users).ID);
		}
	}

	[Fact]
	public void SearchReportsNoMatchOverTheLimitAndBlankQuery()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient a = Player(standIn, "a"))
		using (PridavexClient b = Player(standIn, "b"))
		{
			// With two players matching and a limit of 1, one user is returned and IsOverLimit
			// reports that more matched.
			IUsersController overLimit = Search(a, c => c.LoadUsers("player", 1));
			Assert.Equal(1, overLimit.Count);
			Assert.Equal(1, overLimit.Limit);
			Assert.True(overLimit.IsOverLimit);

			// Appending x to b's login gives a query that matches no login, and it still ends
			// without an error.
			IUsersController noMatch = Search(a, c => c.LoadUsers(b.Session.User.Login + "x", 5));
			Assert.Null(noMatch.Error);
			Assert.Equal(0, noMatch.Count);
			Assert.False(noMatch.IsOverLimit);

			// A blank query would match every login on the server; it finishes empty instead.
			IUsersController blank = Search(a, c => c.LoadUsers("  ", 5));
			Assert.Null(blank.Error);
			Assert.Empty(blank.Users);
		}
	}

	[Fact]
	public void PictureFromBitmapReachesServerAsJpegOfExpectedSize()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient a = Player(standIn, "a"))
		using (PridavexClient b = Player(standIn, "b"))
		{
			WriteableBitmap bitmap = new WriteableBitmap(300, 200);
			for (int i = 0; i < bitmap.Pixels.Length; i++)
			{
				// Each pixel is opaque ARGB with red rising by column and blue by row, e.g. pixel
				// 450 (column 150, row 1) gets red 150*255/300 = 127 and blue 1*255/200 = 1.
				bitmap.Pixels[i] = unchecked((int)0xFF000000) | ((i % 300) * 255 / 300) << 16 | ((i / 300) * 255 / 200);
			}
			IUserController controller = Update(a, c => c.UploadImage(bitmap));
			Assert.Null(controller.Error);
			string url = a.Session.User.ImageURL;
			Assert.Same(controller.User, a.Session.User);
			Assert.Equal(UserImageSource.Pridavex, a.Session.User.ImageSource);
			Assert.True(a.Session.User.HasValidImage);

			byte[] jpeg = Download(a, url);
			Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, jpeg.Take(3));
			// The JPEG's size must equal the client's ExpectedProfileImageWidth and
			// ExpectedProfileImageHeight rather than the bitmap's 300 by 200.
			Assert.Equal((a.Status.ExpectedProfileImageWidth, a.Status.ExpectedProfileImageHeight), JpegSize(jpeg));

			User loaded = Assert.Single(Search(b, c => c.LoadUser(a.Session.User.Login)).Users);
			Assert.Equal(url, loaded.ImageURL);
			Assert.Equal(UserImageSource.Pridavex, loaded.ImageSource);
		}
	}

	[Fact]
	public void ImageSourceUpdateChangesSessionUser()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Player(standIn, "a"))
		{
			User before = client.Session.User;
			IUserController controller = Update(client, c => c.UpdateImageSource(UserImageSource.Facebook));
			Assert.Null(controller.Error);
			// The session user is replaced by a new object with the same ID, not changed in place.
			Assert.NotSame(before, client.Session.User);
			Assert.Equal(before.ID, client.Session.User.ID);
			Assert.Equal(UserImageSource.Facebook, client.Session.User.ImageSource);
			Assert.True(client.Session.User.OwnsCurrentSession);
		}
	}

	[Fact]
	public void RefusedUploadReportsServerDetail()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Player(standIn, "a"))
		{
			// Noise does not compress: its JPEG is larger than the game takes (game.json).
			Texture2D texture = new Texture2D(144, 144);
			Random random = new Random(1);
			// Seed 1 makes the noise the same on every run.
			texture.SetData(Enumerable.Range(0, 144 * 144).Select(i => (uint)random.Next()).ToArray());
			User before = client.Session.User;
			IUserController controller = Update(client, c => c.UploadImage(texture));
			Assert.Equal(StatusCode.Conflict, controller.Error.Status);
			Assert.Equal(ErrorCode.UserInvalidArguments, controller.Error.ErrorCode);
			Assert.Equal(UserUpdateDetailsMask.ImageTooLarge, (UserUpdateDetailsMask)controller.Error.ErrorDetail);
			Assert.Null(controller.User);
			// A refused upload leaves the session user object, and its absent image URL, as they
			// were.
			Assert.Same(before, client.Session.User);
			Assert.Null(client.Session.User.ImageURL);
		}
	}

	/// <summary>A client of its own stored state (folder under the stand-in's), authenticated.</summary>
	private static PridavexClient Player(StandIn standIn, string folder, string gameId = StandIn.GameId, string secret = StandIn.Secret)
	{
		// The storage path must be set before the client is created, and each folder name gives
		// the player its own subfolder under the StandIn's folder.
		Environment.SetEnvironmentVariable("PRIDAVEX_STORAGE_PATH", Path.Combine(standIn.Storage, folder));
		PridavexClient client = StandIn.Client(gameId, secret);
		Assert.Null(StandIn.Authenticate(client, true).Error);
		return client;
	}

	private static IUsersController Search(PridavexClient client, Action<IUsersController> load)
	{
		IUsersController controller = client.CreateUsersController();
		// Run passes done.Set as set, which this lambda hooks to UsersLoaded before load starts
		// the search.
		StandIn.Run(controller, set => controller.UsersLoaded += (sender, e) => set(), () => load(controller));
		return controller;
	}

	private static IUserController Update(PridavexClient client, Action<IUserController> update)
	{
		IUserController controller = client.CreateUserController();
		StandIn.Run(controller, set => controller.UserUpdated += (sender, e) => set(), () => update(controller));
		return controller;
	}

	/// <summary>Loads a URL as a game does, through the client's IHttpProvider.</summary>
	private static byte[] Download(PridavexClient client, string url)
	{
		// The request must end in Loaded, whose BinaryData holds the downloaded file.
		byte[] data = StandIn.Download(((IHttpProvider)client.GetService(typeof(IHttpProvider))).CreateBinaryRequest(url), true).BinaryData;
		Assert.NotNull(data);
		return data;
	}

	/// <summary>Width and height from the JPEG's start-of-frame segment.</summary>
	private static (int, int) JpegSize(byte[] jpeg)
	{
		// Scanning starts after the two-byte start-of-image marker, with i on each segment's 0xFF
		// marker byte.
		int i = 2;
		// Until a start-of-frame marker C0 to C3 is found, the next segment is reached through the
		// big-endian length, which counts its own two bytes: a segment at 2 with length 16 moves i
		// to 20.
		while (jpeg[i + 1] < 0xC0 || jpeg[i + 1] > 0xC3)
		{
			i += 2 + (jpeg[i + 2] << 8 | jpeg[i + 3]);
		}
		// In the frame segment, bytes 5 and 6 hold the height and bytes 7 and 8 the width, both
		// big-endian, returned as (width, height).
		return (jpeg[i + 7] << 8 | jpeg[i + 8], jpeg[i + 5] << 8 | jpeg[i + 6]);
	}
}
