using System;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>Encapsulates one of possible activities like creating achievemen or finishing the challenge. <see cref="ActivityList"/></summary> 
	public sealed class Activity : Entity
	{
		private string _message;
		private DateTime _date;
		private ActivityTargetType _targetType;
		private string _gameID;
		private string _userID;
		private string _targetID;
		private string _timeAgo;

		/// <summary>
		/// The base constructor receives the data. LoadFrom appears to be run from there, and this
		/// constructor adds nothing.
		/// </summary>
		internal Activity(IJsonValue value) : base(value)
		{
		}

		/// <summary>String representation of the activity.</summary> 
		public string Message
		{
			get
			{
				return _message;
			}
		}

		private void _SetMessage(string value)
		{
			_message = value;
		}

		/// <summary>Date(including time) when this activity happened</summary> 
		public DateTime Date
		{
			get
			{
				return _date;
			}
		}

		private void _SetDate(DateTime value)
		{
			_date = value;
		}

		/// <summary>Date(including time) when this activity happened in a user firendly format (not GARNEMEX format)</summary> 
		public string DateAsString
		{
			get
			{
				// MinValue means the date is unknown and is shown as empty text.
				if (Date == DateTime.MinValue)
				{
					return @"";
				}
				// Buckets are checked in ascending order, so each label covers from the previous
				// limit up to its own. For example, 90 minutes gives "hours ago" and 30 hours
				// gives "yesterday". Dates in the future give a negative span and so read "now".
				var ago = DateTime.Now - Date;
				if (ago < TimeSpan.FromMinutes(1))
				{
					return @"now";
				}
				else if (ago < TimeSpan.FromMinutes(5))
				{
					return @"very recently";
				}
				else if (ago < TimeSpan.FromHours(1))
				{
					return @"recently";
				}
				else if (ago < TimeSpan.FromHours(5))
				{
					return @"hours ago";
				}
				else if (ago < TimeSpan.FromDays(1))
				{
					return @"a day ago";
				}
				else if (ago < TimeSpan.FromDays(2))
				{
					return @"yesterday";
				}
				else if (ago < TimeSpan.FromDays(7))
				{
					return @"this week";
				}
				else
				{
					return @"last week";
				}
			}
		}

		/// <summary>The target type of this activity.</summary> 
		public ActivityTargetType TargetType
		{
			get
			{
				return _targetType;
			}
		}

		private void _SetTargetType(ActivityTargetType value)
		{
			_targetType = value;
		}

		internal string GetGameID()
		{
			return _gameID;
		}

		private void _SetGameID(string value)
		{
			_gameID = value;
		}

		/// <summary>Determines wether the game ID is valid or not</summary> 
		public bool HasValidGameID
		{
			get
			{
				return Entity.IsNonEmpty(GetGameID());
			}
		}

		internal string GetUserID()
		{
			return _userID;
		}

		private void _SetUserID(string value)
		{
			_userID = value;
		}

		/// <summary>Determines wether the user ID is valid or not</summary> 
		public bool HasValidUserID
		{
			get
			{
				return Entity.IsNonEmpty(GetUserID());
			}
		}

		/// <summary>ID of the target this activity is pointing to.</summary> 
		public string TargetID
		{
			get
			{
				return _targetID;
			}
		}

		private void _SetTargetID(string value)
		{
			_targetID = value;
		}

		/// <summary>Time in the past when this activity happened (in human friendly format: e.g. "10 minutes ago")</summary> 
		public string TimeAgo
		{
			get
			{
				return _timeAgo;
			}
		}

		private void _SetTimeAgo(string value)
		{
			_timeAgo = value;
		}

		/// <summary>Return a URL to retrieve the image that is possibly associated with this activity.</summary> 
		public string SmallImageURL
		{
			get
			{
				return GetImageURL(ActivityImageVariant.Small);
			}
		}

		/// <summary>Return a URL to retrieve the image that is possibly associated with this Activity.</summary> 
		public string MediumImageURL
		{
			get
			{
				return GetImageURL(ActivityImageVariant.Medium);
			}
		}

		/// <summary>Return a URL to retrieve the image that is possibly associated with this Activity.</summary> 
		public string LargeImageURL
		{
			get
			{
				return GetImageURL(ActivityImageVariant.Large);
			}
		}

		/// <summary>Return a URL to retrieve the image that is possibly associated with this Activity.</summary> 
		/// <param name="variant">Varant, indicating the object size, i.e. this Activity image variant.
		/// </param>
		public string GetImageURL(ActivityImageVariant variant)
		{
			string size;
			switch (variant)
			{
				case ActivityImageVariant.Large: size = @"large"; break;
				case ActivityImageVariant.Medium: size = @"medium"; break;
				case ActivityImageVariant.Small: size = @"small"; break;
				default: throw new ArgumentOutOfRangeException(@"variant");
			}
			// The path is relative and built only from the ID and size. A null ID still produces a
			// path.
			return @"/api/v2" + @"/activities/" + ID + @"." + size;
		}

		internal override void LoadFrom(IJsonValue value)
		{
			_SetMessage(value[@"message"].StringValue);
			// A missing created_at falls back to the load time, so DateAsString then reads "now".
			_SetDate(value[@"created_at", DateTime.Now].DateTimeValue);
			_SetGameID(value[@"achieving_score_alias", null].StringValue);
			_SetUserID(value[@"user_id", null].StringValue);
			_SetTargetID(value[@"target_id", null].StringValue);
			_SetTimeAgo(value[@"time_ago", null].StringValue);
			var typeString = value[@"target_type", null].StringValue;
			_SetTargetType(_ParseTargetType(typeString));
		}

		private static ActivityTargetType _ParseTargetType(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return ActivityTargetType.None;
			}
			else if (string.Compare(value, @"challenge_create", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.Challenge;
			}
			else if (string.Compare(value, @"challenge", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.Challenge;
			}
			else if (string.Compare(value, @"score", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.Score;
			}
			else if (string.Compare(value, @"achievement", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.Achievement;
			}
			else if (string.Compare(value, @"promotion_payment", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.PromotionPayment;
			}
			else if (string.Compare(value, @"friends", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.Friends;
			}
			else if (string.Compare(value, @"facebook", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.Facebook;
			}
			else if (string.Compare(value, @"twitter", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return ActivityTargetType.Twitter;
			}
			else
			{
				try
				{
					// Fallback for names not listed above. Enum.Parse with ignoreCase also accepts
					// numeric strings. Anything it rejects becomes None.
					return (ActivityTargetType)Enum.Parse(typeof(ActivityTargetType), value, true);
				}
				catch
				{
					return ActivityTargetType.None;
				}
			}
		}

		internal override void SaveTo(IJsonWriter writer)
		{
			throw new InvalidOperationException();
		}

		internal override void SaveAll(IJsonWriter writer)
		{
			using (writer.BeginObject())
			{
				writer.WriteProperty(@"message", Message);
				writer.WriteProperty(@"created_at", Date);
				writer.WriteProperty(@"achieving_score_alias", GetGameID());
				writer.WriteProperty(@"user_id", GetUserID());
				writer.WriteProperty(@"target_id", TargetID);
				writer.WriteProperty(@"time_ago", TimeAgo);
				writer.WriteProperty(@"target_type", TargetType.ToString());
			}
		}
	}
}
