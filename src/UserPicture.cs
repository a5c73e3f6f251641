/// <summary>
/// How the uploaded user picture is marked: the hash type announced with the image data.
/// </summary>
internal enum UserPicture
{
	SHA1 = 0,
	MD5 = 1
}
