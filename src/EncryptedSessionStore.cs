/*
 * Stores session and achievement data per user as encrypted UTF-8 text in the storage returned by
 * bn.ry(). Each save wraps its data in a small state object and passes a writer delegate to
 * WriteEncrypted. ReadEncrypted mirrors that with a decrypting transform from ahh(user) and a
 * reader delegate. Paths come from ahg with the user ID and a file name, so each user gets
 * separate session.xml and achievements.xml files. Both methods hold the agz lock for the whole
 * open, transform and write or read.
 */
#define TRACE
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Pridavex.GarneMex.API.IO.Parser;
using Pridavex.GarneMex.API.IO.Writer;
using Pridavex.GarneMex.API.Model;

internal static partial class EncryptedSessionStore
{
    public static void SaveSession()
    {
        TraceLog.WriteMessage("UpdateSession");
        // SaveSession writes the session in aha, while SaveLastSession writes the one in ahb; both
        // go through WriteSession.
        EncryptedSessionStore.WriteSession(EncryptedSessionStore.aha);
    }
    public static void SaveLastSession()
    {
        TraceLog.WriteMessage("UpdateSessionNew");
        EncryptedSessionStore.WriteSession(EncryptedSessionStore.ahb);
    }
    public static void WriteSession(Session session)
    {
        EncryptedSessionStore.gv state = new EncryptedSessionStore.gv();
        state.ahv = session;
        TraceLog.WriteMessage("Store(Session)");
        // The session's own user, from bhz(), chooses both the file path and the encryption
        // transform.
        EncryptedSessionStore.WriteEncrypted(EncryptedSessionStore.ahg(state.ahv.bhz().ID, "session.xml"), state.ahv.bhz(), new EncryptedSessionStore.gr(state.ahw));
    }
    private static void WriteEncrypted(string path, cb user, EncryptedSessionStore.gr write)
    {
        // The lock is released in finally, so an exception from storage or the delegate cannot
        // leave agz held.
        Monitor.Enter(EncryptedSessionStore.agz);
        try
        {
            using (fo storage = bn.ry())
            {
                using (Stream stream = storage.__nd3987faa09311492e002384e(path))
                {
                    try
                    {
                        // The usings dispose the writer first and then the CryptoStream, which
                        // writes the final cipher block before the file stream closes.
                        using (ICryptoTransform cryptoTransform = EncryptedSessionStore.ahg(user))
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Write))
                            {
                                using (StreamWriter writer = new StreamWriter(cryptoStream, Encoding.UTF8))
                                {
                                    write(writer);
                                }
                            }
                        }
                    }
                    catch (CryptographicException ex)
                    {
                        // Only CryptographicException is caught and logged here; any other
                        // exception propagates to the caller once the lock is released.
                        TraceLog.WriteMessage("No KeyStore " + path + " found.");
                        TraceLog.WriteMessageException(ex);
                    }
                }
            }
        }
        finally
        {
            Monitor.Exit(EncryptedSessionStore.agz);
        }
    }
    private static bool ReadEncrypted(string path, cb user, EncryptedSessionStore.gs read)
    {
        bool result;
        Monitor.Enter(EncryptedSessionStore.agz);
        try
        {
            using (fo storage = bn.ry())
            {
                // A path that is absent gives false without opening anything. The bool-returning
                // overload of the same member does the check, and the Stream overload then opens
                // the file.
                if (!storage.__n48c25233a6f2d02d1f1d37c9(path))
                {
                    result = false;
                }
                else
                {
                    using (Stream stream = storage.__n48c25233a6f2d02d1f1d37c9(path))
                    {
                        try
                        {
                            using (ICryptoTransform cryptoTransform = EncryptedSessionStore.ahh(user))
                            {
                                using (CryptoStream cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read))
                                {
                                    using (StreamReader reader = new StreamReader(cryptoStream, Encoding.UTF8))
                                    {
                                        // The delegate's result becomes the return value.
                                        // Returning inside the usings still disposes the reader
                                        // and streams, and finally still releases the lock.
                                        result = read(reader);
                                        return result;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception during decryption or reading is logged and returns
                            // false. A wrong key, a damaged file and a parse error therefore look
                            // the same to the caller as a missing file.
                            TraceLog.WriteMessage("No KeyStore " + path + " found.");
                            TraceLog.WriteMessageException(ex);
                            result = false;
                            return result;
                        }
                    }
                }
            }
        }
        finally
        {
            Monitor.Exit(EncryptedSessionStore.agz);
        }
        return result;
    }
    public static void SaveAchievements(AchievementList achievementList, cb user)
    {
        EncryptedSessionStore.gw state = new EncryptedSessionStore.gw();
        state.ahx = achievementList;
        if (user == null)
        {
            // A null user throws before any file or lock is touched.
            throw new ArgumentNullException("user");
        }
        TraceLog.WriteMessage("Store(AchievementList)");
        EncryptedSessionStore.WriteEncrypted(EncryptedSessionStore.ahg(user.ID, "achievements.xml"), user, new EncryptedSessionStore.gr(state.ahy));
    }
}
