using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Pridavex.GarneMex.API.Model;

internal static partial class EncryptedFileStore
{
   public static void SaveUserData()
   {
      Log.Info(StringTable.Get(-1558454888));
      Save(userData);
   }

   public static void SaveGameData()
   {
      Log.Info(StringTable.Get(-1558454842));
      Save(gameData);
   }

   public static void SaveScoreData()
   {
      Log.Info(StringTable.Get(-1558457823));
      Save(scoreData);
   }

   public static void SaveAchievementData()
   {
      Log.Info(StringTable.Get(-1558457846));
      Save(achievementData);
   }

   public static void SaveBalanceData()
   {
      Log.Info(StringTable.Get(-1558457751));
      Save(balanceData);
   }

   public static void SaveProfileData()
   {
      Log.Info(StringTable.Get(-1558457784));
      Save(profileData);
   }

   public static void SaveSession(Session session)
   {
      Log.Info(StringTable.Get(-1558457628));
      SaveObject(session, StringTable.Get(-1558457715), session.GetGame());
   }

   private static void WriteEncrypted(string fileName, GameDescriptor game, WriteCallback saveCallback)
   {
      lock (fileLock)
      {
         IConnection storage = StorageFactory.OpenStore();
         try
         {
            using (Stream output = storage.OpenForWrite(fileName))
            {
               try
               {
                  using (ICryptoTransform transform = CreateEncryptor(game))
                  using (CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write))
                  using (StreamWriter writer = new StreamWriter(cryptoStream, Encoding.UTF8))
                  {
                     saveCallback(writer);
                  }
               }
               catch (CryptographicException exception)
               {
                  Log.Info(StringTable.Get(-1558457486) + fileName + StringTable.Get(-1558474533));
                  Log.Info(exception);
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

   private static bool ReadEncrypted(string fileName, GameDescriptor game, ReadCallback readCallback)
   {
      lock (fileLock)
      {
         IConnection storage = StorageFactory.OpenStore();
         try
         {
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
                     return readCallback(reader);
                  }
               }
               catch (Exception exception)
               {
                  Log.Info(StringTable.Get(-1558457486) + fileName + StringTable.Get(-1558474533));
                  Log.Info(exception);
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
      Log.Info(StringTable.Get(-1558457419));
      SaveObject(achievements, StringTable.Get(-1558457354), game);
   }

   public static void SaveGameItems(GameItemList gameItems, GameDescriptor game)
   {
      Log.Info(StringTable.Get(-1558457398));
      SaveObject(gameItems, StringTable.Get(-1558458367), game);
   }

   public static void SavePayments(PaymentList payments, GameDescriptor game)
   {
      Log.Info(StringTable.Get(-1558458266));
      SaveObject(payments, StringTable.Get(-1558458273), game);
   }

   public static void SaveRecord(StoredRecord record, GameDescriptor game)
   {
      if (game == null)
      {
         throw new ArgumentNullException(StringTable.Get(-1558463415));
      }
      Log.Info(StringTable.Get(-1558458266));
      WriteEncrypted(BuildFileName(game.ID, StringTable.Get(-1558458185)), game, new WriteCallback(record.Write));
   }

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
      Log.Info(StringTable.Get(-1558458221) + record.GetCount() + StringTable.Get(-1558458115));
      SaveObject(record, StringTable.Get(-1558458150), game);
   }
}
