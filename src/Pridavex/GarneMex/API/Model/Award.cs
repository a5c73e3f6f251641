using System;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>Encapsulates challenges and defines the requirements for achieving.</summary> 
	/// <see cref="AwardList"/>
	public sealed class Award : Entity, IComparable<Award>
	{
		private AwardList _list;
		private Range _range;
		private int _importance;
		private Money _reward;
		private string _achievedImage;
		private string _achievedImageURL;
		private string _unachievedImage;
		private string _unachievedImageURL;

		internal Award(string id, Range range, int importance, Money reward, string achievedImage, string achievedImageURL, string unachievedImage, string unachievedImageURL) : base(id)
		{
			if (range == null)
			{
				throw new ArgumentNullException(@"counter_range");
			}
			if (reward == null)
			{
				throw new ArgumentNullException(@"reward");
			}
			_SetCounterRange(range);
			_SetImportance(importance);
			_SetReward(reward);
			_SetAchievedImageName(achievedImage);
			_SetAchievedImageURL(achievedImageURL);
			_SetUnachievedImageName(unachievedImage);
			_SetUnachievedImageURL(unachievedImageURL);
		}

		/// <summary>
		/// Without explicit image data, the image names default to the server award image paths and
		/// no URLs are set.
		/// </summary>
		internal Award(string id, Range range, int importance, Money reward) : this(id, range, importance, reward, GetAchievedImageName(id), null, GetUnachievedImageName(id), null)
		{
		}

		internal Award(IJsonNode subject) : this(subject, 0, true)
		{
		}

		/// <summary>
		/// This reads the id through the accessor's GetOrAdd. LoadFromResponse then fills all fields and
		/// throws if there is no reward.
		/// </summary>
		internal Award(IJsonNode subject, int importance, bool hasImageURLs) : base(subject.GetOrAdd(@"id", (string)null).StringValue)
		{
			LoadFromResponse(subject);
			_InitializeWithImportance(importance, hasImageURLs);
		}

		internal Award(IJsonValue dto) : this(dto, 0, true)
		{
		}

		/// <summary>
		/// The data goes to the base constructor, which appears to call LoadFrom here. Importance
		/// and image names are adjusted afterwards.
		/// </summary>
		internal Award(IJsonValue dto, int importance, bool hasImageURLs) : base(dto[@"id", null].StringValue, dto)
		{
			_InitializeWithImportance(importance, hasImageURLs);
		}

		private void _InitializeWithImportance(int importance, bool hasImageURLs)
		{
			// The given importance only fills in when the data had no position. A nonzero position
			// from the data wins.
			if (importance > 0 && Importance == 0)
			{
				_SetImportance(importance);
			}
			// With hasImageURLs false, only the image names are cleared, and the URLs stay as
			// loaded.
			if (!hasImageURLs)
			{
				_SetAchievedImageName(null);
				_SetUnachievedImageName(null);
			}
		}

		internal AwardList GetAwardList()
		{
			return _list;
		}

		internal void SetAwardList(AwardList value)
		{
			_list = value;
		}

		internal string GetAwardType()
		{
			// Constant string. CreateFromData compares it with the entry's counter_range, and
			// WriteState writes it as counter_range.
			return @"achieved_imaged_url";
		}

		/// <summary>Range of achieving points under which the awarded achievement lies.</summary> 
		public Range CounterRange
		{
			get
			{
				return _range;
			}
		}

		private void _SetCounterRange(Range value)
		{
			_range = value;
		}

		/// <summary>Importance attached to this Award.</summary> 
		public int Importance
		{
			get
			{
				return _importance;
			}
		}

		private void _SetImportance(int value)
		{
			_importance = value;
		}

		/// <summary>Money associated with this Award.</summary> 
		public Money Reward
		{
			get
			{
				return _reward;
			}
		}

		private void _SetReward(Money value)
		{
			_reward = value;
		}

		/// <summary>Achieving value for this Award.</summary> 
		public uint AchievingValue
		{
			get
			{
				// The bounds are cast to uint, so a negative bound would wrap to a large value.
				return (uint)CounterRange.RightBound;
			}
		}

		/// <summary>Initial value for this Award.</summary> 
		public uint InitialValue
		{
			get
			{
				return (uint)CounterRange.LeftBound;
			}
		}

		/// <summary>Name of the raw image associated with this achieved Award.</summary> 
		public string AchievedImageName
		{
			get
			{
				return _achievedImage;
			}
		}

		private void _SetAchievedImageName(string value)
		{
			_achievedImage = value;
		}

		/// <summary>URL to the image associated with achieved state.</summary> 
		public string AchievedImageURL
		{
			get
			{
				return _achievedImageURL;
			}
		}

		private void _SetAchievedImageURL(string value)
		{
			_achievedImageURL = value;
		}

		/// <summary>Name of the raw image associated with the uachieved state of this Award.</summary> 
		public string UnachievedImageName
		{
			get
			{
				return _unachievedImage;
			}
		}

		private void _SetUnachievedImageName(string value)
		{
			_unachievedImage = value;
		}

		/// <summary>URL to the image associated with unachieved state.</summary> 
		public string UnachievedImageURL
		{
			get
			{
				return _unachievedImageURL;
			}
		}

		private void _SetUnachievedImageURL(string value)
		{
			_unachievedImageURL = value;
		}

		internal static string GetAchievedImageName(string value)
		{
			return @"/api/v2/awards/" + value + @"/images/achieved";
		}

		internal static string GetUnachievedImageName(string value)
		{
			return @"/api/v2/awards/" + value + @"/images/unachieved";
		}

		internal static string GetAchievedImagePrefix()
		{
			return @"title";
		}

		internal static string GetUnachievedImagePrefix()
		{
			return @"description";
		}

		/// <summary>Localized description for this award. Might be <c>null</c>.</summary> 
		/// Give this award an explicit description prefix. This is useful if
		/// descriptions for awards of certain types are built by replacing value strings
		/// in a common pattern. By setting the description prefix for such awards to the common
		/// pattern, one can simplify description building for many awards.
		public string Description
		{
			get
			{
				return GetDescription(null);
			}
		}

		/// <summary>Title for this award.</summary> 
		/// Give this award an explicit title prefix. This is useful if
		/// titles for awards of certain types are built by replacing value strings
		/// in a common pattern. By setting the title prefix for such awards to the common
		/// pattern, one can simplify title building for many awards.
		public string Title
		{
			get
			{
				return GetTitle(null);
			}
		}

		/// <summary>Localized award description key.</summary> 
		internal string GetDescriptionKey()
		{
			return AwardLocalization.DescriptionKeyFor(ID);
		}

		/// <summary>Localized award title key.</summary> 
		internal string GetTitleKey()
		{
			return AwardLocalization.TitleKeyFor(ID);
		}

		internal string GetDescription(string languageID)
		{
			// Titles and descriptions need the owning list for localisation, so an award without a
			// list throws here, including from Title, Description and ToString.
			if (GetAwardList() == null)
			{
				throw new InvalidOperationException(@"award is not related to any award list");
			}
			return GetAwardList().GetLocalizedName(languageID, GetDescriptionKey());
		}

		internal string GetTitle(string languageID)
		{
			if (GetAwardList() == null)
			{
				throw new InvalidOperationException(@"award is not related to any award list");
			}
			return GetAwardList().GetLocalizedName(languageID, GetTitleKey());
		}

		internal bool IsAchievedValue(uint value)
		{
			// Reaching exactly the right bound counts as achieved.
			return value >= AchievingValue;
		}

		internal bool IsValueInRange(uint value)
		{
			return CounterRange.Contains(value);
		}

		internal double GetProgress(uint value)
		{
			if (value >= AchievingValue)
			{
				return 1.0;
			}
			if (value <= InitialValue)
			{
				return 0.0;
			}
			// Only reachable if the bounds are equal, and then only after the two checks above. It
			// avoids division by zero.
			if (InitialValue == AchievingValue) // Should never happen
			{
				return 1.0;
			}
			// Truncated, not rounded, to two places. For example, with bounds 0 and 3 and a value
			// of 2, 66.6 becomes 66, so the result is 0.66.
			return (int)((value - InitialValue) * 100.0 / (AchievingValue - InitialValue)) / 100.0;
		}

		public override string ToString()
		{
			var title = Title;
			if (string.IsNullOrEmpty(title))
			{
				return @"award " + ID + @" object";
			}
			return @"award " + ID + @" object " + Title;
		}

		internal void LoadFromResponse(IJsonNode subject)
		{
			// The default "0:0" is passed to Range.Parse when no counter range is given.
			_SetCounterRange(Range.Parse(subject.GetOrAdd(@"counter_range", @"0:0").StringValue));
			// old "importance" is "position" now
			_SetImportance(subject.GetOrAdd(@"position", 0).Int32Value);
			_SetAchievedImageName(Award.GetAchievedImageName(ID));
			_SetAchievedImageURL(subject.GetOrAdd(@"achieved_image_url", (string)null).StringValue);
			_SetUnachievedImageName(Award.GetUnachievedImageName(ID));
			_SetUnachievedImageURL(subject.GetOrAdd(@"unachieved_image_url", (string)null).StringValue);
			if (subject.ContainsKey(@"reward"))
			{
				_SetReward(new Money(subject.GetOrAddDictionary(@"reward")));
			}
			else
			{
				throw new InvalidOperationException(@"dto does not contain money reward");
			}
		}

		internal override void LoadFrom(IJsonValue value)
		{
			// Newer keys win over older ones. Here counter_range is read as an integer for the
			// right bound, and both bounds default to 0.
			_SetCounterRange(new Range(_ValueForKeys(value, @"minimum_value", @"achieving_points_minimum", 0).Int32Value, _ValueForKeys(value, @"counter_range", @"achieving_points_maximum", 0).Int32Value));
			// old "importance" is "position" now
			_SetImportance(value[@"position", 0].Int32Value);
			_SetAchievedImageName(Award.GetAchievedImageName(ID));
			_SetAchievedImageURL(_ValueForKeys(value, @"achieved_image_url", @"achieved_imaged_url", null).StringValue);
			_SetUnachievedImageName(Award.GetUnachievedImageName(ID));
			_SetUnachievedImageURL(_ValueForKeys(value, @"unachieved_image_url", @"unachieved_imaged_url", null).StringValue);
			// "reward" takes precedence over "money_reward". Having neither is an error, because
			// an award must carry a reward.
			if (value.Contains(@"reward"))
			{
				_SetReward(new Money(value[@"reward"]));
			}
			else if (value.Contains(@"money_reward"))
			{
				_SetReward(new Money(value[@"money_reward"]));
			}
			else
			{
				throw new InvalidOperationException(@"dto does not contain money reward");
			}
		}

		private IJsonValue _ValueForKeys(IJsonValue dto, string newKey, string oldKey, int defaultValue)
		{
			if (dto.Contains(newKey))
			{
				return dto[newKey];
			}
			return dto[oldKey, defaultValue];
		}

		private IJsonValue _ValueForKeys(IJsonValue dto, string newKey, string oldKey, string defaultValue)
		{
			if (dto.Contains(newKey))
			{
				return dto[newKey];
			}
			return dto[oldKey, defaultValue];
		}

		internal override void SaveTo(IJsonWriter writer)
		{
			throw new InvalidOperationException(@"server does not support creation of awards");
		}

		public int CompareTo(Award other)
		{
			if (other == null)
			{
				return 1;
			}
			// Orders by ascending importance, and null sorts first. Subtraction can overflow for
			// importances far apart, such as int.MinValue and a positive value.
			return Importance - other.Importance;
		}
	}
}
