using System;
using System.IO;
using System.Text;

/// <summary>
/// Opens the local store of the library's files. The store is the folder named by the
/// environment variable PRIDAVEX_STORAGE_PATH, or else "Pridavex.GarneMex" under the user's local
/// application data. Each game keeps its files in a folder of its own inside it.
/// </summary>
internal static class StorageFactory
{
	/// <summary>
	/// The environment variable that names the storage folder.
	/// </summary>
	internal const string StoragePathVariable = "PRIDAVEX_STORAGE_PATH";

	internal static IConnection OpenStore()
	{
		FolderStore store = new FolderStore();
		store.Connect(GetRootFolder());
		return store;
	}

	internal static string GetRootFolder()
	{
		string configured = Environment.GetEnvironmentVariable(StoragePathVariable);
		if (!string.IsNullOrEmpty(configured))
		{
			return configured;
		}
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Pridavex.GarneMex");
	}

	/// <summary>
	/// The folder of a game's files, relative to the store: the game id with every character that
	/// is not a letter, digit, '-' or '.' replaced by '_' ("_" for a game without id).
	/// </summary>
	internal static string GetGameFolder(string gameId)
	{
		if (string.IsNullOrEmpty(gameId))
		{
			return "_";
		}
		StringBuilder folder = new StringBuilder(gameId.Length);
		foreach (char c in gameId)
		{
			folder.Append(char.IsLetterOrDigit(c) || c == '-' || c == '.' ? c : '_');
		}
		return folder.ToString().Trim('.').Length == 0 ? "_" : folder.ToString();
	}

	/// <summary>
	/// Deletes the file of the given name from the folders of all games.
	/// </summary>
	internal static void DeleteFromAllGames(string fileName)
	{
		string root = GetRootFolder();
		if (!Directory.Exists(root))
		{
			return;
		}
		FolderStore store = new FolderStore();
		store.Connect(root);
		using (store)
		{
			foreach (string gameFolder in Directory.GetDirectories(root))
			{
				store.DeleteFile(Path.Combine(Path.GetFileName(gameFolder), fileName));
			}
		}
	}
}
