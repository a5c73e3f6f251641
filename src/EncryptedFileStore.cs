using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal static partial class EncryptedFileStore
{
   public static void ClearSession()
   {
      Log.WriteInfo(StringTable.Get(-1558454888));
      DeleteFiles(sessionFiles);
   }

   public static void ClearAchievements()
   {
      Log.WriteInfo(StringTable.Get(-1558454842));
      DeleteFile(achievementsFile);
   }

   public static void ClearGameItems()
   {
      Log.WriteInfo(StringTable.Get(-1558457823));
      DeleteFile(gameItemsFile);
   }

   public static void ClearPayments()
   {
      Log.WriteInfo(StringTable.Get(-1558457846));
      DeleteFile(paymentsFile);
   }

   public static void ClearNews()
   {
      Log.WriteInfo(StringTable.Get(-1558457751));
      DeleteFile(newsFeedFile);
   }

   public static void ClearFailedScores()
   {
      Log.WriteInfo(StringTable.Get(-1558457784));
      DeleteFile(scoreListFile);
   }

   public static void SaveSession(Session session)
   {
      Log.WriteInfo(StringTable.Get(-1558457628));
      SaveObject(session, StringTable.Get(-1558457715), session.GetGame());
   }

   /// <summary>
   /// Writes the file through AES under fileLock. A CryptographicException is logged and not
   /// rethrown, so the caller gets no sign that the save failed.
   /// </summary>
   private static void WriteEncrypted(string fileName, GameDescriptor game, WriteCallback saveCallback)
   {
      // fileLock is shared by every read, write and delete in this class, so a read never overlaps
      // a write or deletion of the same file.
      lock (fileLock)
      {
         IConnection storage = StorageFactory.OpenStore();
         try
         {
            using (Stream output = storage.OpenForWrite(fileName))
            {
               try
               {
                  // The usings unwind from the writer outwards. The writer flushes into the
                  // CryptoStream, which then writes its final padded block before output is
                  // closed.
                  using (ICryptoTransform transform = CreateEncryptor(game))
                  using (CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write))
                  using (StreamWriter writer = new StreamWriter(cryptoStream, Encoding.UTF8))
                  {
                     saveCallback(writer);
                  }
               }
               catch (CryptographicException exception)
               {
                  Log.WriteInfo(StringTable.Get(-1558457486) + fileName + StringTable.Get(-1558474533));
                  Log.WriteInfo(exception);
               }
            }
         }
         finally
         {
            if (storage != null)
            {
               storage.Dispose();
            }
         }
      }
   }

   /// <summary>
   /// True only when the callback returns true. A missing file, or any exception while decrypting
   /// or parsing (wrong key, damaged file, a throwing callback), gives false.
   /// </summary>
   private static bool ReadEncrypted(string fileName, GameDescriptor game, ReadCallback readCallback)
   {
      lock (fileLock)
      {
         IConnection storage = StorageFactory.OpenStore();
         try
         {
            // A missing file is the normal "nothing stored" case and is not logged.
            if (!storage.FileExists(fileName))
            {
               return false;
            }
            using (Stream input = storage.OpenForRead(fileName))
            {
               try
               {
                  using (ICryptoTransform transform = CreateDecryptor(game))
                  using (CryptoStream cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read))
                  using (StreamReader reader = new StreamReader(cryptoStream, Encoding.UTF8))
                  {
                     // Returning from inside the usings still disposes the reader, the crypto
                     // stream and the input before the lock is released.
                     return readCallback(reader);
                  }
               }
               catch (Exception exception)
               {
                  Log.WriteInfo(StringTable.Get(-1558457486) + fileName + StringTable.Get(-1558474533));
                  Log.WriteInfo(exception);
                  return false;
               }
            }
         }
         finally
         {
            if (storage != null)
            {
               storage.Dispose();
            }
         }
      }
   }

   public static void SaveAchievements(AchievementList achievements, GameDescriptor game)
   {
      Log.WriteInfo(StringTable.Get(-1558457419));
      SaveObject(achievements, StringTable.Get(-1558457354), game);
   }

   public static void SaveGameItems(GameItemList gameItems, GameDescriptor game)
   {
      Log.WriteInfo(StringTable.Get(-1558457398));
      SaveObject(gameItems, StringTable.Get(-1558458367), game);
   }

   public static void SavePayments(PaymentList payments, GameDescriptor game)
   {
      Log.WriteInfo(StringTable.Get(-1558458266));
      SaveObject(payments, StringTable.Get(-1558458273), game);
   }

   /// <summary>
   /// The record writes its own text through record.Write. No JSON wrapping is added here.
   /// </summary>
   public static void SaveRecord(StoredRecord record, GameDescriptor game)
   {
      if (game == null)
      {
         throw new ArgumentNullException(StringTable.Get(-1558463415));
      }
      Log.WriteInfo(StringTable.Get(-1558458266));
      // This file name is the one newsFeedFile holds, so LoadNewsFeed reads what this writes.
      WriteEncrypted(BuildFileName(game.ID, StringTable.Get(-1558458185)), game, new WriteCallback(record.Write));
   }

   /// <summary>
   /// Both arguments are checked before logging, because the log line calls record.GetCount().
   /// </summary>
   public static void SaveCountedRecord(CountedRecord record, GameDescriptor game)
   {
      if (game == null)
      {
         throw new ArgumentNullException(StringTable.Get(-1558463415));
      }
      if (record == null)
      {
         throw new ArgumentNullException(StringTable.Get(-1558458237));
      }
      Log.WriteInfo(StringTable.Get(-1558458221) + record.GetCount() + StringTable.Get(-1558458115));
      SaveObject(record, StringTable.Get(-1558458150), game);
   }

   // The files each Clear*Storage call of ConfigurationBuilder (and Session.ClearPersistedState)
   // empties, named after the data they hold: the session with its
   // credentials, the achievements, the game items, the payments, the stored record and the
   // failed scores.
   private static readonly object fileLock = new object();
   /// <summary>
   /// Order matters: LoadSession, SaveCredentials and LoadScoreFormatter use [0] for the session
   /// file and [1] for its credentials file. ClearSession deletes both.
   /// </summary>
   private static readonly string[] sessionFiles = new string[] { StringTable.Get(-1558457715), StringTable.Get(-1558457715) + CredentialsSuffix };
   private static readonly string achievementsFile = StringTable.Get(-1558457354);
   private static readonly string gameItemsFile = StringTable.Get(-1558458367);
   private static readonly string paymentsFile = StringTable.Get(-1558458273);
   private static readonly string newsFeedFile = StringTable.Get(-1558458185);
   private static readonly string scoreListFile = StringTable.Get(-1558458150);

   /// <summary>
   /// The credentials of a session (SaveCredentials) are kept beside its file.
   /// </summary>
   private const string CredentialsSuffix = ".credentials";

   /// <summary>
   /// Part of the key derivation. Changing it makes every stored file unreadable, and reads then
   /// return false.
   /// </summary>
   private static readonly byte[] KeySalt = Encoding.UTF8.GetBytes("Pridavex.GarneMex.EncryptedFileStore");

   /// <summary>
   /// Clears stored data: the file is deleted from the folders of all games.
   /// </summary>
   private static void DeleteFile(string fileName)
   {
      lock (fileLock)
      {
         StorageFactory.DeleteFromAllGames(fileName);
      }
   }

   /// <summary>
   /// Each file is deleted under its own lock, so a read in between can still find the credentials
   /// file after the session file is gone.
   /// </summary>
   private static void DeleteFiles(string[] fileNames)
   {
      foreach (string fileName in fileNames)
      {
         DeleteFile(fileName);
      }
   }

   /// <summary>
   /// Stores the session's credentials (authentication name and secret) for its game, so the
   /// next start can restore them together with the session.
   /// </summary>
   public static void SaveCredentials(Session session)
   {
      if (session == null)
      {
         throw new ArgumentNullException("session");
      }
      GameDescriptor game = session.GetGame();
      string name = session.GetAuthenticationName();
      string secret = session.GetAuthenticationSecret();
      Log.WriteInfo("saving session credentials");
      // The credentials go to their own file but under the same game key as the session file.
      WriteEncrypted(BuildFileName(game.ID, sessionFiles[1]), game, delegate(TextWriter writer)
      {
         using (DocumentWriter json = new DocumentWriter(false))
         {
            using (json.BeginObject())
            {
               json.WriteProperty("name", name);
               json.WriteProperty("secret", secret);
            }
            writer.Write(json.ToString());
         }
      });
   }

   /// <summary>
   /// Writes the object as JSON into the game's file of the given name.
   /// </summary>
   private static void SaveObject(IJsonSerializable value, string name, GameDescriptor game)
   {
      if (game == null)
      {
         throw new ArgumentNullException(StringTable.Get(-1558463415));
      }
      WriteEncrypted(BuildFileName(game.ID, name), game, delegate(TextWriter writer)
      {
         using (DocumentWriter json = new DocumentWriter(false))
         {
            value.Serialize(json);
            writer.Write(json.ToString());
         }
      });
   }

   /// <summary>
   /// The path of a game's file in the store: the game's folder, then the name.
   /// </summary>
   private static string BuildFileName(string gameId, string name)
   {
      return Path.Combine(StorageFactory.GetGameFolder(gameId), name);
   }

   /// <summary>
   /// Files are encrypted with AES. Key and IV are derived (PBKDF2, SHA-256) from the game id, so
   /// each game reads only its own files, and a file can be read knowing only the id of its game
   /// (LoadScoreFormatter).
   /// </summary>
   private static Aes CreateAlgorithm(GameDescriptor game)
   {
      byte[] password = Encoding.UTF8.GetBytes(game != null && game.ID != null ? game.ID : string.Empty);
      // 48 bytes are derived: 32 for the AES-256 key and 16 for the IV. The same game id always
      // yields the same pair. Changing the salt, the 1000 iterations, the hash or the length makes
      // existing files unreadable.
      byte[] material = Rfc2898DeriveBytes.Pbkdf2(password, KeySalt, 1000, HashAlgorithmName.SHA256, 48);
      Aes algorithm = Aes.Create();
      byte[] key = new byte[32];
      byte[] iv = new byte[16];
      // Bytes 0–31 become the key, bytes 32–47 the IV.
      Array.Copy(material, 0, key, 0, 32);
      Array.Copy(material, 32, iv, 0, 16);
      algorithm.Key = key;
      algorithm.IV = iv;
      return algorithm;
   }

   private static ICryptoTransform CreateEncryptor(GameDescriptor game)
   {
      using (Aes algorithm = CreateAlgorithm(game))
      {
         return algorithm.CreateEncryptor();
      }
   }

   private static ICryptoTransform CreateDecryptor(GameDescriptor game)
   {
      using (Aes algorithm = CreateAlgorithm(game))
      {
         return algorithm.CreateDecryptor();
      }
   }

   /// <summary>
   /// The JSON of a stored file, or null when the file is empty.
   /// </summary>
   private static IJsonValue Parse(TextReader reader)
   {
      string text = reader.ReadToEnd();
      // Whitespace-only text counts as empty. Callers treat the resulting null as "nothing stored"
      // and report false.
      if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
      {
         return null;
      }
      return new JsonParser().Read(text);
   }

   /// <summary>
   /// Fills target from the game's file of the given name; false when there is no such file or it
   /// cannot be read.
   /// </summary>
   private static bool LoadObject(IPersistentState target, string name, GameDescriptor game)
   {
      // Without a target or a game there is no file to read; false, as for a missing file.
      if (target == null || game == null)
      {
         return false;
      }
      return ReadEncrypted(BuildFileName(game.ID, name), game, delegate(TextReader reader)
      {
         IJsonValue json = Parse(reader);
         if (json == null)
         {
            return false;
         }
         target.UpdateFromPersistentStorage(json);
         return true;
      });
   }

   /// <summary>
   /// No award list is stored apart from the games' files, and without a game there is none to
   /// read: the configured award list is used.
   /// </summary>
   public static AwardList LoadAwardList()
   {
      return null;
   }

   /// <summary>
   /// Restores the stored session of the game with its credentials, or null when none is stored,
   /// it cannot be read, or it was saved in the future.
   /// </summary>
   public static Session LoadSession(PridavexClient client, IHttpConfiguration mainEndpoint, IHttpConfiguration fallbackEndpoint, IHttpConfiguration statsEndpoint, IHttpConfiguration requestEndpoint, GameDescriptor game)
   {
      if (game == null)
      {
         return null;
      }
      string name = null;
      string secret = null;
      // The result is ignored. Without a readable credentials file, name and secret stay null and
      // the session is still restored with them.
      ReadEncrypted(BuildFileName(game.ID, sessionFiles[1]), game, delegate(TextReader reader)
      {
         IJsonValue json = Parse(reader);
         if (json == null)
         {
            return false;
         }
         name = json["name", (string)null].StringValue;
         secret = json["secret", (string)null].StringValue;
         return true;
      });

      Session session = null;
      ReadEncrypted(BuildFileName(game.ID, sessionFiles[0]), game, delegate(TextReader reader)
      {
         IJsonValue json = Parse(reader);
         if (json == null)
         {
            return false;
         }
         // A stored time later than now discards the stored state.
         if (DateTime.Now < json["time", DateTime.MaxValue].DateTimeValue)
         {
            // A file without "time" reads as DateTime.MaxValue, so it is discarded as well.
            return false;
         }
         // The Session is built only after the time check, so a discarded file creates none.
         Session restored = new Session(client, mainEndpoint, fallbackEndpoint, statsEndpoint, requestEndpoint, game);
         restored.RestoreState(json, name, secret);
         session = restored;
         return true;
      });
      Log.WriteInfo(session != null ? "session restored" : "no stored session");
      return session;
   }

   /// <summary>
   /// The user a session starts with: a new anonymous user that owns the session.
   /// </summary>
   public static User LoadUser()
   {
      return new User((string)null, true);
   }

   /// <summary>
   /// The device a session starts with: this machine, not yet registered.
   /// </summary>
   public static Device LoadDevice()
   {
      return Device.CreateLocal();
   }

   public static AchievementList LoadAchievements(AwardList awardList, GameDescriptor game)
   {
      AchievementList achievements = new AchievementList(awardList);
      // Null both when no file exists and when it cannot be read; the caller cannot tell these
      // apart.
      return LoadObject(achievements, achievementsFile, game) ? achievements : null;
   }

   public static GameItemList LoadGameItems(GameDescriptor game)
   {
      GameItemList gameItems = new GameItemList(game);
      return LoadObject(gameItems, gameItemsFile, game) ? gameItems : null;
   }

   public static PaymentList LoadPayments(GameDescriptor game, PaymentMethodFactory paymentMethods)
   {
      PaymentList payments = new PaymentList(game, paymentMethods);
      return LoadObject(payments, paymentsFile, game) ? payments : null;
   }

   /// <summary>
   /// No queue is stored (it holds only the submissions under way; a failed score is kept in the
   /// score list): the client starts an empty one.
   /// </summary>
   public static ScoreSubmitQueue LoadScoreSubmitQueue(GameDescriptor game)
   {
      return null;
   }

   /// <summary>
   /// The news feed's read flags, from the game's stored-record file (SaveRecord); an empty list
   /// when none are stored.
   /// </summary>
   public static NewsFeedList LoadNewsFeed(GameDescriptor game)
   {
      NewsFeedList news = new NewsFeedList();
      // The result is ignored: the list is returned, possibly empty, and never null.
      LoadObject(news, newsFeedFile, game);
      return news;
   }

   public static ScoreList LoadScoreList(Session session)
   {
      if (session == null)
      {
         return null;
      }
      ScoreList scores = new ScoreList(session);
      return LoadObject(scores, scoreListFile, session.GetGame()) ? scores : null;
   }

   /// <summary>
   /// The score-formatter text stored with the session of the game with the given id, or null.
   /// </summary>
   public static string LoadScoreFormatter(string gameId)
   {
      // The descriptor carries only the id, which is all the key derivation uses, so it decrypts
      // the game's files.
      GameDescriptor game = new GameDescriptor(gameId, null);
      string formatter = null;
      ReadEncrypted(BuildFileName(gameId, sessionFiles[0]), game, delegate(TextReader reader)
      {
         IJsonValue json = Parse(reader);
         if (json == null)
         {
            return false;
         }
         IJsonValue gameJson = json["game", (IJsonValue)null];
         if (gameJson == null || gameJson.IsNull)
         {
            return false;
         }
         formatter = gameJson[StringTable.Get(-1558468565), (string)null].StringValue;
         // A session without a formatter counts as a failed read, so null is returned.
         return formatter != null;
      });
      return formatter;
   }
}
