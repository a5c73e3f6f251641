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

	private string path;

	private bool disposed;

	/// <summary>
	/// Moves the cache to the folder address, taken relative to the current cache folder (an
	/// absolute address stands for itself); the folder is created if needed.
	/// </summary>
	public void Connect(string address)
	{
		if (string.IsNullOrEmpty(address))
		{
			throw new ArgumentNullException("address");
		}
		CheckOpen();
		path = System.IO.Path.GetFullPath(System.IO.Path.Combine(path, address));
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
	}

	public bool FileExists(string fileName)
	{
		return File.Exists(GetFilePath(fileName));
	}

	public Stream OpenForRead(string fileName)
	{
		return new FileStream(GetFilePath(fileName), FileMode.Open, FileAccess.Read, FileShare.Read);
	}

	/// <summary>
	/// Creates the file, or empties an existing one, creating its folder if needed.
	/// </summary>
	public Stream OpenForWrite(string fileName)
	{
		string filePath = GetFilePath(fileName);
		Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
		return new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
	}

	/// <summary>
	/// Closes the cache; the files stay on disk, and any later use throws ObjectDisposedException.
	/// </summary>
	public void Dispose()
	{
		disposed = true;
	}

	private void CheckOpen()
	{
		if (disposed)
		{
			throw new ObjectDisposedException(GetType().Name);
		}
	}

	/// <summary>
	/// The full path of a file in the cache; names that lead out of the cache folder are refused.
	/// </summary>
	private string GetFilePath(string fileName)
	{
		CheckOpen();
		if (string.IsNullOrEmpty(fileName))
		{
			throw new ArgumentNullException("fileName");
		}
		string root = System.IO.Path.GetFullPath(path);
		string filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, fileName));
		if (!filePath.StartsWith(root, StringComparison.Ordinal))
		{
			throw new ArgumentOutOfRangeException("fileName");
		}
		return filePath;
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
