using System;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>Encapsulates a user's progress of achievement levels relative to some <see cref="AwardList"/> instance.</summary> 
	public sealed class AchievementList : Entity, IPersistentState
	{
		/// <summary>
		/// Null until first read through Achievements, which fills it from the award list.
		/// </summary>
		private Achievement[] _achievements;
		private AwardList _list;
		private DateTime _lastSync;
		private int _updatesSinceLastSync;

		internal AchievementList(AwardList list) : base(list != null ? list.ID : null)
		{
			if (list == null)
			{
				throw new ArgumentNullException(@"list");
			}
			// MinValue marks the list as never synchronised, so NeedsSynchronization stays true
			// until the first downstream merge.
			_SetLastSynchronizationDate(DateTime.MinValue);
			_SetUpdatesSinceLastSynchronization(0);
			_SetAwardList(list);
		}

		/// <summary>Award list this AchievementList managed object is using as template.</summary> 
		public AwardList AwardList
		{
			get
			{
				return _list;
			}
		}

		private void _SetAwardList(AwardList value)
		{
			_list = value;
		}

		/// <summary>Return all achievements.</summary> 
		/// <seealso cref="AchievementList.this[string]"/>
		/// <seealso cref="AchievementList.this[int]"/>
		/// <seealso cref="AchievementList.GetAchievement"/>
		public Achievement[] Achievements
		{
			get
			{
				if (_achievements != null)
				{
					return _achievements;
				}
				// Built lazily on first access and cached, so later reads return the same array.
				return _achievements = AwardList.ToAchievements();
			}
			set
			{
				_achievements = value;
			}
		}

		/// <summary>Date of last synchronization.</summary> 
		public DateTime LastSynchronizationDate
		{
			get
			{
				return _lastSync;
			}
		}

		private void _SetLastSynchronizationDate(DateTime value)
		{
			_lastSync = value;
		}

		/// <summary>Determine whether this list contains local changes not submitted to server yet.</summary> 
		public bool NeedsSynchronization
		{
			get
			{
				if (!HasSynchronized())
				{
					return true;
				}
				// Reads the field rather than the property, so checking never creates the
				// achievements. Before they exist, only the sync date decides.
				if (_achievements != null)
				{
					foreach (var achievement in _achievements)
					{
						if (achievement.NeedsSubmit)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Counts downstream updates. It is increased in Merge and restored from storage.
		/// </summary>
		internal int GetUpdatesSinceLastSynchronization()
		{
			return _updatesSinceLastSync;
		}

		private void _SetUpdatesSinceLastSynchronization(int value)
		{
			_updatesSinceLastSync = value;
		}

		internal bool HasSynchronized()
		{
			return LastSynchronizationDate > DateTime.MinValue;
		}

		/// <summary>Return the achievement for the given award.</summary> 
		/// <remarks>Use this method if you cannot be bothered with memorizing achievement indexes.
		/// Do not use repeatedly since search can take a significant amount of time.</remarks> 
		/// <returns> <see cref="Achievement"/> if list contains a corresponding object, <c>null</c> if not.</returns> 
		/// <param name="awardID">Id of an award see (<see cref="Award.ID"/>).
		/// </param>
		public Achievement GetAchievement(string awardID)
		{
			// Linear search. Returns the first achievement whose award ID matches, or null.
			foreach (var achievement in Achievements)
			{
				if (achievement.Award.HasIdenticalID(awardID))
				{
					return achievement;
				}
			}
			return null;
		}

		/// <summary>Return the achievement for the given award.</summary> 
		/// <seealso cref="AchievementList.GetAchievement"/>
		/// <seealso cref="AchievementList.this[int]"/>
		public Achievement this[string awardID]
		{
			get
			{
				return GetAchievement(awardID);
			}
		}

		/// <summary>Returns the achievement at index, if index is valid, and <c>null</c> if not.</summary> 
		/// <seealso cref="AchievementList.this[string]"/>
		/// <seealso cref="AchievementList.GetAchievement"/>
		public Achievement this[int index]
		{
			get
			{
				if (index < 0 || index >= Achievements.Length)
				{
					return null;
				}
				return Achievements[index];
			}
		}

		internal int IndexOfAward(string awardID)
		{
			return _FindIndex(Achievements, awardID);
		}

		private static int _FindIndex(Achievement[] list, string awardID)
		{
			var index = 0;
			foreach (var achievement in list)
			{
				if (achievement.Award.HasIdenticalID(awardID))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Replaces entries only for awards already in the list. It persists when something changed
		/// or when the data came from the server, and only server data moves the sync date and
		/// update count.
		/// </summary>
		internal void Merge(GameDescriptor game, bool didUpdateUsingDownstream, Achievement[] adjustees)
		{
			if (adjustees != null)
			{
				var before = Achievements;
				var after = MergeAchievements(before, adjustees, false);
				// MergeAchievements returns the same array when no adjustee matched, so a
				// reference comparison detects whether anything changed.
				if (object.ReferenceEquals(before, after) == false || didUpdateUsingDownstream)
				{
					if (didUpdateUsingDownstream)
					{
						_SetLastSynchronizationDate(DateTime.Now);
						_SetUpdatesSinceLastSynchronization(GetUpdatesSinceLastSynchronization() + 1);
					}
					Achievements = after;
					Persist(game);
				}
			}
		}

		/// <summary>
		/// The result is a new array unless nothing matched (then before is returned) or inPlace
		/// is true (then before is changed in place). Adjustees for unknown awards are ignored. A
		/// null adjustee throws, even if some entries have already been replaced.
		/// </summary>
		internal static Achievement[] MergeAchievements(Achievement[] before, Achievement[] adjustes, bool inPlace)
		{
			if (before == null)
			{
				throw new ArgumentNullException(@"before");
			}
			if (adjustes == null)
			{
				throw new ArgumentNullException(@"adjustes");
			}
			Achievement[] after = null;
			foreach (var adjuste in adjustes)
			{
				if (adjuste == null)
				{
					throw new ArgumentException(@"adjustes");
				}
				var adjusteIndex = _FindIndex(before, adjuste.Award.ID);
				if (adjusteIndex > -1)
				{
					if (after == null)
					{
						after = _GetAdjustmentsAfterCopying(before, inPlace);
					}
					after[adjusteIndex] = adjuste;
				}
			}
			return after ?? before;
		}

		private static Achievement[] _GetAdjustmentsAfterCopying(Achievement[] list, bool inPlace)
		{
			// inPlace set to true means the caller's array is reused and written into. Only
			// false makes a copy.
			if (inPlace)
			{
				return list;
			}
			var copy = new Achievement[list.Length];
			list.CopyTo(copy, 0);
			return copy;
		}

		internal void Persist(GameDescriptor game)
		{
			EncryptedFileStore.SaveAchievements(this, game);
		}

		internal override void SaveTo(IJsonWriter writer)
		{
		}

		internal override void LoadFrom(IJsonValue value)
		{
		}

		internal override void SaveAll(IJsonWriter writer)
		{
			// Nothing is written before the achievements have been materialised, so an untouched
			// list leaves no record.
			if (_achievements == null)
			{
				return;
			}
			using (writer.BeginObject())
			{
				writer.WriteProperty(@"last_sync_date", LastSynchronizationDate);
				writer.WriteProperty(@"updates_since", GetUpdatesSinceLastSynchronization());
				var achievementsBag = writer.BeginArray(@"achievements");
				try
				{
					foreach (var achievement in _achievements)
					{
						// Achievements still at their initial value are left out. On load they
						// keep whatever value they already had.
						if (achievement.HasChangedValue())
						{
							achievement.SaveAll(writer);
						}
					}
				}
				finally
				{
					// The array scope is closed in finally, so the array is ended even if writing
					// an achievement throws.
					if (achievementsBag != null)
					{
						achievementsBag.Dispose();
					}
				}
			}
		}

		void IPersistentState.UpdateFromPersistentStorage(IJsonValue value)
		{
			if (value != null && value.Contains(@"last_sync_date"))
			{
				var lastSync = value[@"last_sync_date"].DateTimeValue;
				// Older stored state never overrides a newer in-memory sync. An equal date is
				// applied.
				if (lastSync >= LastSynchronizationDate)
				{
					_SetLastSynchronizationDate(lastSync);
					_SetUpdatesSinceLastSynchronization(value[@"updates_since"].Int32Value);
					foreach (IJsonValue achievementDTO in value[@"achievements"].ArrayItems)
					{
						// Entries for awards that are no longer in the list get index -1 and are
						// skipped.
						var index = IndexOfAward(achievementDTO[@"achieving_award_alias", null].StringValue);
						if (index >= 0)
						{
							// Writes to the field directly, which relies on IndexOfAward having
							// just materialised _achievements through the property.
							_achievements[index] = new Achievement(_achievements[index], achievementDTO);
						}
					}
				}
			}
		}
	}
}
