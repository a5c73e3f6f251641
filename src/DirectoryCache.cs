using System;
using System.IO;

internal sealed partial class DirectoryCache : IDisposable, IConnection
{
	public DirectoryCache(string rootPath, string folderName)
	{
		if (string.IsNullOrEmpty(rootPath))
		{
			throw new ArgumentNullException(StringTable.Get(-1558473895));
		}

		// An empty folderName uses rootPath itself as the cache folder.
		if (string.IsNullOrEmpty(folderName))
		{
			path = rootPath;
		}
		else
		{
			path = Path.Combine(rootPath, folderName);
		}

		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		Log.WriteInfo(StringTable.Get(-1558450418) + path + StringTable.Get(-1558474533));
	}

	private static void DeleteFile(string filePath)
	{
		if (!File.Exists(filePath))
		{
			return;
		}
		// Access-denied errors are logged and ignored, while other I/O errors still propagate to
		// the caller.
		try
		{
			File.Delete(filePath);
		}
		catch (UnauthorizedAccessException exception)
		{
			Log.WriteFailure(StringTable.Get(-1558450297) + filePath + StringTable.Get(-1558474533));
			Log.WriteInfo(exception);
		}
	}
}
