using System;
using System.Windows;
using Microsoft.Xna.Framework.Graphics;
namespace Pridavex.GarneMex.API.Model
{
/// <summary>Score</summary>
public sealed class Score : EntityWithContext, IMessageTarget
{
private double _result;
private double _minorResult;
private int _mode;
private int _level;
private User _user;
private ulong _rank;

/// <summary>Score.Score</summary>
internal Score() : base((string)null)
{
}

/// <summary>Score.Score</summary>
/// <param name="identifier">A System.String value</param>
internal Score(string identifier) : base(identifier)
{
}

/// <summary>Score.Score</summary>
/// <param name="data">An IJsonValue value</param>
internal Score(IJsonValue data) : base(data)
{
}

/// <summary>Score.Score</summary>
/// <param name="data">An IJsonValue value</param>
/// <param name="user">A Pridavex.GarneMex.API.Model.User value</param>
/// <param name="rank">A System.UInt64 value</param>
internal Score(IJsonValue data, User user, ulong rank) : base(data)
{
// A rank already loaded from the data wins; the given rank is used only when that is zero.
if (this.Rank == Constants.InvalidRank)
{
this.SetRank(rank);
}

if (user != null)
{
// An existing user is replaced only by one with the same ID, so a mismatched user never overwrites
// the loaded one.
if (this.User == null || this.User.HasIdenticalID(user.ID))
{
this.SetUser(user);
}
}
}

/// <summary>Score.Score</summary>
/// <param name="score">A Pridavex.GarneMex.API.Model.Score value</param>
/// <param name="user">A Pridavex.GarneMex.API.Model.User value</param>
/// <param name="rank">A System.UInt64 value</param>
internal Score(Score score, User user, ulong rank) : base(score != null ? score.ID : null)
{
if (score == null)
{
throw new ArgumentNullException("aScore");
}

this.SetUser(score.User);
this.SetRank(score.Rank);
// A rank of zero keeps the copied score's rank; any other value replaces it.
if (rank != Constants.InvalidRank)
{
this.SetRank(rank);
}

this.SetResult(score.Result);
this.SetMinorResult(score.MinorResult);
this.SetMode(score.Mode);
this.SetLevel(score.Level);
this.Context = score.Context;
if (user != null)
{
// The user can also change when both users own the current session, which lets the local player's
// record replace an older copy of itself.
if (this.User == null || this.User.HasIdenticalID(user.ID) || (this.User.OwnsCurrentSession && user.OwnsCurrentSession))
{
this.SetUser(user);
}
}
}

/// <summary>Score.Score</summary>
/// <param name="identifier">A System.String value</param>
/// <param name="user">A Pridavex.GarneMex.API.Model.User value</param>
/// <param name="rank">A System.UInt64 value</param>
/// <param name="result">A System.Double value</param>
/// <param name="minorResult">A System.Double value</param>
/// <param name="mode">A System.Int32 value</param>
/// <param name="level">A System.Int32 value</param>
/// <param name="context">A Pridavex.GarneMex.API.Model.Context value</param>
internal Score(string identifier, User user, ulong rank, double result, double minorResult, int mode, int level, Context context) : base(identifier)
{
// This path requires a user, and the shorter overloads pass a new blank User.
if (user == null)
{
throw new ArgumentNullException("aUser");
}

this.SetUser(user);
this.SetRank(rank);
this.SetResult(result);
this.SetMinorResult(minorResult);
this.SetMode(mode);
this.SetLevel(level);
this.Context = context;
}

/// <summary>Score.Score</summary>
/// <param name="rank">A System.UInt64 value</param>
/// <param name="result">A System.Double value</param>
/// <param name="minorResult">A System.Double value</param>
/// <param name="mode">A System.Int32 value</param>
/// <param name="level">A System.Int32 value</param>
internal Score(ulong rank, double result, double minorResult, int mode, int level) : this(null, new User(), rank, result, minorResult, mode, level, null)
{
}

/// <summary>Score.Score</summary>
/// <param name="result">A System.Double value</param>
/// <param name="minorResult">A System.Double value</param>
/// <param name="mode">A System.Int32 value</param>
/// <param name="level">A System.Int32 value</param>
internal Score(double result, double minorResult, int mode, int level) : this(null, new User(), Constants.InvalidRank, result, minorResult, mode, level, null)
{
}

/// <summary>Score.Score</summary>
/// <param name="result">A System.TimeSpan value</param>
/// <param name="minorResult">A System.Double value</param>
/// <param name="mode">A System.Int32 value</param>
/// <param name="level">A System.Int32 value</param>
internal Score(TimeSpan result, double minorResult, int mode, int level) : this(null, new User(), Constants.InvalidRank, result.TotalSeconds, minorResult, mode, level, null)
{
}

/// <summary>Score.Score</summary>
/// <param name="result">A System.Double value</param>
/// <param name="minorResult">A System.TimeSpan value</param>
/// <param name="mode">A System.Int32 value</param>
/// <param name="level">A System.Int32 value</param>
internal Score(double result, TimeSpan minorResult, int mode, int level) : this(null, new User(), Constants.InvalidRank, result, minorResult.TotalSeconds, mode, level, null)
{
}

/// <summary>Gets Result value.</summary>
public double Result
{
get
{
return this._result;
}
}

/// <summary>Score.Result</summary>
/// <param name="result">A System.Double value</param>
private void SetResult(double result)
{
this._result = result;
}

/// <summary>Gets ResultAsTimeSpan value.</summary>
public TimeSpan ResultAsTimeSpan
{
get
{
// Seconds are turned back into 100-nanosecond ticks, so 90.0 gives 900,000,000 ticks; fractions
// below one tick are lost.
return new TimeSpan((long)(this.Result * TimeSpan.TicksPerSecond));
}
}

/// <summary>Gets MinorResult value.</summary>
public double MinorResult
{
get
{
return this._minorResult;
}
}

/// <summary>Score.MinorResult</summary>
/// <param name="minorResult">A System.Double value</param>
private void SetMinorResult(double minorResult)
{
this._minorResult = minorResult;
}

/// <summary>Gets MinorResultAsTimeSpan value.</summary>
public TimeSpan MinorResultAsTimeSpan
{
get
{
return new TimeSpan((long)(this.MinorResult * TimeSpan.TicksPerSecond));
}
}

/// <summary>Gets Mode value.</summary>
public int Mode
{
get
{
return this._mode;
}
}

/// <summary>Score.Mode</summary>
/// <param name="mode">A System.Int32 value</param>
private void SetMode(int mode)
{
this._mode = mode;
}

/// <summary>Gets Level value.</summary>
public int Level
{
get
{
return this._level;
}
}

/// <summary>Score.Level</summary>
/// <param name="level">A System.Int32 value</param>
private void SetLevel(int level)
{
this._level = level;
}

/// <summary>Gets User value.</summary>
public User User
{
get
{
return this._user;
}
}

/// <summary>Score.User</summary>
/// <param name="user">A Pridavex.GarneMex.API.Model.User value</param>
private void SetUser(User user)
{
this._user = user;
}

/// <summary>Gets Rank value.</summary>
public ulong Rank
{
get
{
return this._rank;
}
}

/// <summary>Score.Rank</summary>
/// <param name="rank">A System.UInt64 value</param>
private void SetRank(ulong rank)
{
this._rank = rank;
}

/// <summary>Score.SaveTo</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
internal override void SaveTo(IJsonWriter writer)
{
// SaveTo writes the score's own user and never a device ID.
this.WriteDetails(writer, this.User, null);
}

/// <summary>Score.WriteDetails</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
/// <param name="user">A Pridavex.GarneMex.API.Model.User value</param>
/// <param name="device">A Pridavex.GarneMex.API.Model.Device value</param>
internal void WriteDetails(IJsonWriter writer, User user, Device device)
{
using (writer.BeginObject())
{
writer.WriteProperty("result", this.Result);
writer.WriteProperty("minor_result", this.MinorResult);
writer.WriteProperty("level", this.Level);
writer.WriteProperty("mode", this.Mode);
// user_id and device_id are written only for objects that already have an ID.
if (user != null && user.HasId())
{
writer.WriteProperty("user_id", user.ID);
}

if (device != null && device.HasId())
{
writer.WriteProperty("device_id", device.ID);
}

// An empty context is left out of the output.
if (this.Context != null && this.Context.Count > 0)
{
writer.WritePropertyName("context");
this.Context.SaveTo(writer);
}
}
}

/// <summary>Score.LoadFrom</summary>
/// <param name="data">An IJsonValue value</param>
internal override void LoadFrom(IJsonValue data)
{
this.SetResult(data["result"].DoubleValue);
this.SetMinorResult(data["minor_result"].DoubleValue);
this.SetMode(data["mode"].Int32Value);
this.SetLevel(data["level"].Int32Value);
// Rank is not stored in the data, so loading resets it to zero; the constructors that take a rank
// set it afterward.
this.SetRank(Constants.InvalidRank);
if (data.Contains("user"))
{
// A missing user key clears any earlier user rather than keeping it.
this.SetUser(new User(data["user"], false));
}
else
{
this.SetUser(null);
}

IJsonValue context = data["context", (IJsonValue)null];
// Context is replaced only when the data holds one; otherwise the previous context stays.
if (context != null && context.IsEnumerable)
{
this.Context = new Context(context, 1);
}
}

/// <summary>Score.ID</summary>
string IMessageTarget.ID
{
get
{
return this.ID;
}
}

/// <summary>Score.Name</summary>
string IMessageTarget.Name
{
get
{
return "Score";
}
}
}
}
