using System;
using System.IO;

/// <summary>
/// The store StorageFactory opens: the files of one folder on disk, addressed by paths relative
/// to it (a game's folder, then the file). Connect names the folder.
/// </summary>
internal sealed class FolderStore : IConnection
{
	private string folder;

	public void Connect(string address)
	{
		if (string.IsNullOrEmpty(address))
		{
			throw new ArgumentNullException("address");
		}
		this.folder = Path.GetFullPath(address);
		Directory.CreateDirectory(this.folder);
	}

	public bool FileExists(string fileName)
	{
		return File.Exists(GetPath(fileName));
	}

	public Stream OpenForRead(string fileName)
	{
		return new FileStream(GetPath(fileName), FileMode.Open, FileAccess.Read, FileShare.Read);
	}

	/// <summary>
	/// Writes a new version of the file, creating its folder if needed. The text goes to a file of
	/// its own that replaces the old one when the stream is closed, so a reader meanwhile (even
	/// one the writer itself starts) sees the previous version whole.
	/// </summary>
	public Stream OpenForWrite(string fileName)
	{
		string path = GetPath(fileName);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		return new ReplacingFileStream(path + "." + Guid.NewGuid().ToString("N") + ".tmp", path);
	}

	public void DeleteFile(string fileName)
	{
		string path = GetPath(fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	private string GetPath(string fileName)
	{
		if (this.folder == null)
		{
			throw new InvalidOperationException("The store is not connected to a folder.");
		}
		if (string.IsNullOrEmpty(fileName))
		{
			throw new ArgumentNullException("fileName");
		}
		string path = Path.GetFullPath(Path.Combine(this.folder, fileName));
		if (!path.StartsWith(this.folder, StringComparison.Ordinal))
		{
			throw new ArgumentOutOfRangeException("fileName", fileName, "The file is outside the store.");
		}
		return path;
	}

	public void Dispose()
	{
		this.folder = null;
	}

	private sealed class ReplacingFileStream : FileStream
	{
		private readonly string temporaryPath;
		private readonly string targetPath;
		private bool replaced;

		internal ReplacingFileStream(string temporaryPath, string targetPath)
			: base(temporaryPath, FileMode.CreateNew, FileAccess.Write, FileShare.None)
		{
			this.temporaryPath = temporaryPath;
			this.targetPath = targetPath;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && !this.replaced)
			{
				this.replaced = true;
				File.Move(this.temporaryPath, this.targetPath, true);
			}
		}
	}
}
