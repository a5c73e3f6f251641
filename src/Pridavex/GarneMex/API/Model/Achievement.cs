using System;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>Encapsulation of an award's achievement level.</summary> 
	public sealed class Achievement : Entity, IMessageTarget
	{
		private bool _needsSubmit;
		private Award _award;
		private DateTime _achievedDate;
		private uint _value;

		/// <summary>
		/// Private so that achievements built from stored data only come from CreateFromData, which
		/// checks list, game, user, award and counter range first. The identifier is read before
		/// the award check runs, so a null value gives a null ID.
		/// </summary>
		private Achievement(Award award, IJsonValue value) : base(value != null ? value[@"id", null].StringValue : null)
		{
			if (award == null)
			{
				throw new ArgumentNullException(@"award");
			}
			// The award has to be set before LoadFrom, which reads Award.InitialValue as the
			// default counter value; without data the achievement starts at that value too.
			_SetAward(award);
			_needsSubmit = false;
			_SetValue(award.InitialValue);
			if (value != null)
			{
				LoadFrom(value);
			}
		}

		internal Achievement(Award award) : this(award, null)
		{
		}

		/// <summary>
		/// Starts from the source's value, date and submit flag and then applies progress, so
		/// _SetProgress rejects a decrease and flags only a new achievement for submit.
		/// </summary>
		internal Achievement(Achievement achievement, uint progress) : base(achievement != null ? achievement.ID : null)
		{
			if (achievement == null)
			{
				throw new ArgumentNullException(@"achievement");
			}
			_SetAward(achievement.Award);
			_SetAchievedDate(achievement.AchievedDate);
			_needsSubmit = achievement._needsSubmit;
			_SetValue(achievement.Value);
			_SetProgress(progress);
			// The old date is kept only if both the new and old states are achieved. If the award
			// is newly reached, _SetProgress has already stamped DateTime.Now and set
			// _needsSubmit.
			if (IsAchieved && (achievement.IsAchieved))
			{
				_SetAchievedDate(achievement.AchievedDate);
			}
		}

		/// <summary>
		/// Copies the source's state and then lets stored data override only the keys it contains.
		/// The defaults in LoadFrom mean missing keys reset the value to InitialValue, the date to
		/// MinValue and the submit flag to false.
		/// </summary>
		internal Achievement(Achievement achievement, IJsonValue subject) : base(achievement != null ? achievement.ID : null)
		{
			if (achievement == null)
			{
				throw new ArgumentNullException(@"achievement");
			}
			_SetAward(achievement.Award);
			_SetAchievedDate(achievement.AchievedDate);
			_needsSubmit = achievement.NeedsSubmit;
			_SetValue(achievement.Value);
			if (subject != null)
			{
				LoadFrom(subject);
			}
		}

		/// <summary>Award, this Achievement is refering to.</summary> 
		public Award Award
		{
			get
			{
				return _award;
			}
		}

		private void _SetAward(Award value)
		{
			_award = value;
		}

		/// <summary>Date the award was achieved at on the device, if - but only if - it is achieved.</summary> 
		public DateTime AchievedDate
		{
			get
			{
				return _achievedDate;
			}
		}

		private void _SetAchievedDate(DateTime value)
		{
			_achievedDate = value;
		}

		/// <summary>true, if this Achievement needs updating, i.e. has been changed locally.</summary> 
		public bool NeedsSubmit
		{
			get
			{
				// A server ID does not clear a local change: the flag alone tells.
				return _needsSubmit;
			}
		}

		internal bool HasChangedValue()
		{
			// Used to skip unchanged achievements when saving. Any value above InitialValue, for
			// example 3 with an initial value of 0, gets saved.
			return Value != Award.InitialValue;
		}

		/// <summary>Current value of this Achievement.</summary> 
		/// If the Award is not yet achieved, this indicates the current progress. If it is achieved,
		/// this is just the achieving value that quantitatively tells how much achieving value
		/// was exceeded. 
		public uint Value
		{
			get
			{
				return _value;
			}
		}

		private void _SetValue(uint value)
		{
			_value = value;
		}

		/// <summary>Relative progress indicator for this achievement and the local user.</summary> 
		/// Returns a value of the interval [0,1] where 0 expresses no progress for this
		/// Achievement at all, and 1 expresses that the Award has been achieved. For
		/// intermediate values the Achievement is made relative to the initial value the
		/// counter has for the local user (as stated in the Award) and the value for achieving
		/// the Award. Hence, if value is closer to the achieving value, the progress score
		/// is closer to 1.
		/// <p>In any case, the returned progress score is quantized to only use two decimal
		/// places.</p> 
		public double Progress
		{
			get
			{
				return Award.GetProgress(Value);
			}
		}

		/// <summary>Determines whether the award has been achieved.</summary> 
		/// <returns> <c>true</c> when it has been achieved, <c>false</c> if not.</returns> 
		/// <remarks>This has basically the same result as <see cref="Achievement.Progress"/>,
		/// but without loss of precision.
		/// <p>Implementation note:</p>
		/// If you plan to extend or override this method, make sure <see cref="Achievement.Progress"/>
		/// delivers consistent results.</remarks> 
		/// <see cref="Achievement.Progress"/> 
		public bool IsAchieved
		{
			get
			{
				return Award.IsAchievedValue(Value);
			}
		}

		/// <summary>Gets an image name representing the raw graphics associated with this achievement.</summary> 
		public string ImageName
		{
			get
			{
				if (!IsAchieved)
				{
					return Award.UnachievedImageName;
				}
				return Award.AchievedImageName;
			}
		}

		/// <summary>Gets an image URL representing the graphics associated with this achievement.</summary> 
		/// The underlying server does not return any image URLs (including those in
		/// <see cref="Award"/> s by default. Hence, either you can tell our support team
		/// about your image URLs and they will link them with awards, or you set them
		/// by <see cref="Award.AchievedImageURL"/> and <see cref="Award.UnachievedImageURL"/> all time you receive
		/// the respective awards (the recommended way). 
		public string ImageURL
		{
			get
			{
				if (!IsAchieved)
				{
					return Award.UnachievedImageURL;
				}
				return Award.AchievedImageURL;
			}
		}

		/// <summary>
		/// Rejects values outside the counter range and any decrease. Equal values are accepted and
		/// change nothing.
		/// </summary>
		private void _SetProgress(uint value)
		{
			if (!Award.IsValueInRange(value))
			{
				throw new ArgumentOutOfRangeException(@"value");
			}
			if (value < Value)
			{
				throw new ArgumentException(@"decrement", @"value");
			}
			// Captured before the write so the submit flag and the date are set only on the
			// transition to achieved, and not again for values past AchievingValue.
			var achievedBefore = IsAchieved;
			_SetValue(value);
			if (!achievedBefore && (IsAchieved))
			{
				_needsSubmit = true;
				_SetAchievedDate(DateTime.Now);
			}
		}

		internal override void SaveTo(IJsonWriter writer)
		{
			// Achievements are written only through WriteState and SaveAll.
			throw new InvalidOperationException();
		}

		internal void WriteState(IJsonWriter writer, User user, bool serializeIdentfier)
		{
			// A user without a server ID would produce a user_id that cannot be resolved, so this
			// is refused before anything is written.
			if (user != null && !user.HasId())
			{
				throw new ArgumentException(@"unreachable", @"user");
			}
			using (writer.BeginObject())
			{
				// The local ID and the submit flag are written only for local storage (SaveAll).
				// The flag is stored under the "private" key, which LoadFrom reads back.
				if (serializeIdentfier)
				{
					writer.WriteProperty(@"id", ID);
					writer.WriteProperty(@"private", _needsSubmit);
				}
				writer.WriteProperty(@"achievement_id", Award.GetAwardList().ID);
				writer.WriteProperty(@"achieving_award_alias", Award.ID);
				writer.WriteProperty(@"counter_range", Award.GetAwardType());
				writer.WriteProperty(@"counter_value", (long)Value);
				if (user != null)
				{
					writer.WriteProperty(@"user_id", user.ID);
				}
				// MinValue and MaxValue both mean no date, so achieved_at is left out and LoadFrom
				// falls back to MinValue.
				if (AchievedDate != DateTime.MinValue && (AchievedDate != DateTime.MaxValue))
				{
					writer.WriteProperty(@"achieved_at", DateFormatter.Format(AchievedDate));
				}
			}
		}

		internal override void SaveAll(IJsonWriter writer)
		{
			WriteState(writer, null, true);
		}

		internal override void LoadFrom(IJsonValue value)
		{
			// Missing keys fall back to the award's initial value, no date and no pending submit.
			_SetValue(value[@"counter_value", Award.InitialValue].UInt32Value);
			_SetAchievedDate(value[@"achieved_at", DateTime.MinValue].DateTimeValue);
			_needsSubmit = value[@"private", false].BooleanValue;
		}

		internal static Achievement CreateFromData(IJsonValue value, AwardList list, Game game, User user)
		{
			if (list == null)
			{
				throw new ArgumentNullException(@"list");
			}
			if (game == null)
			{
				throw new ArgumentNullException(@"game");
			}
			if (user == null)
			{
				// Unlike the other two arguments, a null user raises ArgumentException rather than
				// ArgumentNullException.
				throw new ArgumentException(@"user");
			}
			var awardListID = value[@"achievement_id", null].StringValue;
			var userID = value[@"user_id", null].StringValue;
			var gameID = value[@"achieving_score_alias", null].StringValue;
			// Entries for another list, game or user are dropped by returning null, so callers
			// must skip null results.
			if (!list.HasIdenticalID(awardListID))
			{
				return null;
			}
			if (!game.HasIdenticalID(gameID))
			{
				return null;
			}
			if (!user.HasIdenticalID(userID))
			{
				return null;
			}
			// This key is read without a default, unlike the keys above it.
			var award = list.GetAward(value[@"achieving_award_alias"].StringValue);
			if (award == null)
			{
				return null;
			}
			var counterRange = value[@"counter_range", null].StringValue;
			// If the server tells us that the counter range of the achievement does not match the
			// award's counter range, the returned achievement becomes unusable.
			if (counterRange == null || string.Compare(counterRange, award.GetAwardType(), StringComparison.InvariantCultureIgnoreCase) != 0)
			{
				Log.WriteFailure(@"Achievement counter range " + counterRange + @" object");
				return null;
			}
			return new Achievement(award, value);
		}

		/// <summary>
		/// Explicit interface members, so the message target ID matches the entity ID and the
		/// target type name is fixed.
		/// </summary>
		string IMessageTarget.ID
		{
			get
			{
				return ID;
			}
		}

		string IMessageTarget.Name
		{
			get
			{
				return @"achievement";
			}
		}
	}
}
