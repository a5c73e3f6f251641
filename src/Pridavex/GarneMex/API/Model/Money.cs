using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Represents a monetary value of some currency.
    /// </summary>
    public class Money : IEquatable<Money>, IComparable<Money>, IEquatable<double>, IComparable<double>
    {
        #region Initializers

        internal Money(long value, string currency)
        {
            if (currency == null)
            {
                throw new ArgumentNullException("currency");
            }

            Amount = value;
            // This constructor upper-cases the currency, but the one with dollars and cents does
            // not. Comparisons ignore case, so both still compare as equal.
            Currency = currency.ToUpper();
        }

        internal Money(long dollars, byte cents, string currency)
        {
            if (currency == null)
            {
                throw new ArgumentNullException("currency");
            }
            if (cents >= 100)
            {
                throw new ArgumentOutOfRangeException("cents", "must be between 0 and 99");
            }

            // The amount is stored in hundredths. For example, 12 dollars and 34 cents becomes
            // 1234.
            Amount = dollars * 100 + cents;
            Currency = currency;
        }

        internal Money(IJsonValue map)
        {
            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            ReadFrom(map);
        }

        internal Money(IJsonNode dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            ReadFrom(dictionary);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Amount is kept in hundredths as a long, so Value divides it by 100. For example, 1234
        /// gives 12.34.
        /// </summary>
        long Amount { get; set; }

        /// <summary>
        /// Gets the value of the Money object.
        /// </summary>
        public double Value
        {
            get { return Amount / 100.0; }
        }

        /// <summary>
        /// Gets the currency of the Money object.
        /// </summary>
        public string Currency { get; private set; }

        bool IsInitialized()
        {
            return !string.IsNullOrEmpty(Currency);
        }

        #endregion

        #region Arithmetics

        /// <summary>
        /// Overloads the addition operator (<see cref="Plus"/>).
        /// </summary>
        /// <param name="money">The <see cref="Money"/> to which the <see cref="value"/> is added.</param>
        /// <param name="value">The integer value added to the <see cref="money"/> object.</param>
        /// <returns>A new Money object containing the result.</returns> 
        public static Money operator + (Money money, int value) {
            if (money == null)
            {
                throw new ArgumentNullException("money");
            }

            // An int adds whole units. For example, 1234 + 5 gives 1234 + 500 = 1734, which is
            // 17.34.
            return new Money(money.Amount + value * 100, money.Currency);
        }

        /// <summary>
        /// Overloads the addition operator (<see cref="Plus"/>).
        /// </summary>
        /// <param name="money">The <see cref="Money"/> to which the <see cref="value"/> is added.</param>
        /// <param name="value">The double value added to the <see cref="money"/> object.</param>
        /// <returns>A new Money object containing the result.</returns>   
        public static Money operator +(Money money, double value)
        {
            if (money == null)
            {
                throw new ArgumentNullException("money");
            }

            // The double is rounded to two decimals and then taken in whole hundredths. For example,
            // 0.125 rounds to 0.12, half to even, and adds 12; 0.29 adds 29.
            return new Money(money.Amount + (long)Math.Round(Math.Round(value, 2) * 100), money.Currency);
        }

        /// <summary>
        /// Overloads the addition operator (<see cref="Plus"/>).
        /// </summary>
        /// <param name="money">The Money to which the <see cref="value"/> is added.</param>
        /// <param name="value">The money value object added to the <see cref="money"/> object.</param>
        /// <returns>A new Money object containing the result.</returns>
        /// <exception cref="ArgumentNullException">if money is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">if the currency of the two money objects is not identical.</exception>        
        public static Money operator +(Money money, Money value)
        {
            if (money == null)
            {
                throw new ArgumentNullException("money");
            }
            // Adding or subtracting null returns the same instance, not a new object.
            if (value == null)
            {
                return money;
            }

            // The currency must match, ignoring case. The result keeps the left operand's currency
            // text.
            if (string.Compare(money.Currency, value.Currency, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                throw new ArgumentOutOfRangeException("money", "Adding " + money.Currency + " to " + value.Currency);
            }
            return new Money(money.Amount + value.Amount, money.Currency);
        }

        /// <summary>
        /// Overloads the subtraction operator (<see cref="Minus"/>).
        /// </summary>
        /// <param name="money">The <see cref="Money"/> from which the <see cref="value"/> is subtracted.</param>
        /// <param name="value">The integer value subtracted from the money object.</param>
        /// <returns>A new money object containing the result.</returns>        
        /// <exception cref="ArgumentNullException">if money is null.</exception>
        public static Money operator -(Money money, int value)
        {
            if (money == null)
            {
                throw new ArgumentNullException("money");
            }

            return new Money(money.Amount - value * 100, money.Currency);
        }

        /// <summary>
        /// Overloads the subtraction operator (<see cref="Minus"/>).
        /// </summary>
        /// <param name="money">The <see cref="Money"/> from which the <see cref="value"/> is subtracted.</param>
        /// <param name="value">The double value subtracted from the <see cref="money"/> object.</param>
        /// <returns>A new money object containing the result.</returns>
        /// <exception cref="ArgumentNullException">if money is null.</exception>
        public static Money operator -(Money money, double value)
        {
            if (money == null)
            {
                throw new ArgumentNullException("money");
            }
            return new Money(money.Amount - (long)Math.Round(Math.Round(value, 2) * 100), money.Currency);
        }

        /// <summary>
        /// Overloads the subtraction operator (<see cref="Minus"/>).
        /// </summary>
        /// <param name="money">The <see cref="Money"/> from which the <see cref="value"/> is subtracted.</param>
        /// <param name="value">The money value object subtracted from the money object.</param>
        /// <returns>A new money object containing the result.</returns>
        /// <exception cref="ArgumentNullException">if money is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">if the currency of the two money objects is not identical.</exception>
        public static Money operator -(Money money, Money value)
        {
            if (money == null)
            {
                throw new ArgumentNullException("money");
            }
            if (value == null)
            {
                return money;
            }

            if (string.Compare(money.Currency, value.Currency, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                throw new ArgumentOutOfRangeException("money", "Adding " + money.Currency + " to " + value.Currency);
            }
            return new Money(money.Amount - value.Amount, money.Currency);
        }

        /// <summary>
        /// Overrides the equals function (<see cref="Equals"/>).
        /// </summary>
        /// <param name="obj">The object compared with itself.</param>
        /// <returns>True if the object is equal to itself, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj as Money != null)
            {
                return Equals((Money)obj);
            }

            // if obj is not a <see cref="Money"/> object, only a number is compared as a double;
            // null and any other object are not equal
            if (obj == null || Type.GetTypeCode(obj.GetType()) < TypeCode.SByte || Type.GetTypeCode(obj.GetType()) > TypeCode.Decimal)
            {
                return false;
            }
            return Equals(Convert.ToDouble(obj));
        }

        /// <summary>
        /// Compares two money objects (<see cref="Equals"/>).
        /// </summary>
        /// <param name="other">The Money object compared with itself.</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
        /// <exception cref="ArgumentOutOfRangeException">If the currencies of the two money objects are not identical.</exception>
        public bool Equals(Money other)
        {
            if (other == null)
            {
                return false;
            }

            // Comparing different currencies throws instead of returning false. This also affects
            // ==, CompareTo and the ordering operators.
            if (string.Compare(Currency, other.Currency, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                throw new ArgumentOutOfRangeException("other", "Currency types are not the same: " + Currency + "!=" + other.Currency);
            }

            return Amount == other.Amount;
        }

        /// <summary>
        /// Determines wheter the Money object of the sender is larger, equal or smaller than the argument (<see cref="CompareTo"/>).
        /// </summary>
        /// <param name="other">The Money object to be compared.</param>
        /// <returns>0 if the two objects are equal, -1 if the Money object of the sender is smaller, 1 if it is larger.</returns>
        public int CompareTo(Money other)
        {
            if (other == null)
            {
                return 1;
            }

            if (Equals(other))
            {
                return 0;
            }

            // This is only reached when the amounts differ, so the result is never 0 here.
            return Amount > other.Amount ? 1 : -1;
        }

        /// <summary>
        /// Checks whether the <see cref="Money"/> object and a double value are equal (<see cref="Equals"/>).
        /// </summary>
        /// <param name="other">The double value to compared.</param>
        /// <returns>True if the double value an the <see cref="Money"/> object are equal, false otherwise.</returns>
        public bool Equals(double other)
        {
            // This compares against the floating-point Value exactly, so 0.1 + 0.2 does not equal
            // a Money of 0.30.
            return Value == other;
        }

        /// <summary>
        /// Determines wheter the Money object of the sender is larger, equal or smaller than the double value (<see cref="CompareTo"/>).
        /// </summary>
        /// <param name="other">The double value to be compared.</param>
        /// <returns>0 if the two are equal, -1 if the Money object of the sender is smaller, 1 if it is larger.</returns>
        public int CompareTo(double other)
        {
            return Value > other ? 1 : Value < other ? -1 : 0;
        }

        /// <summary>
        /// Overlaods the == operator (<see cref="Equals"/>).
        /// </summary>
        /// <param name="a">The first <see cref="Money"/> object.</param>
        /// <param name="b">The second <see cref="Money"/> object.</param>
        /// <returns>True if the two <see cref="Money"/> objects are equal, false otherwise.</returns>
        public static bool operator ==(Money a, Money b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object keep this null check from calling this operator again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
        }

        /// <summary>
        /// Overloads the == operator (<see cref="Equals"/>).
        /// </summary>
        /// <param name="a">The <see cref="Money"/> object.</param>
        /// <param name="b">The double value.</param>
        /// <returns>True if the double value and the <see cref="Money"/> object are equal, false otherwise.</returns>
        public static bool operator ==(Money a, double b)
        {
            // A null Money is never equal to any double. Because != is the negation, null != d is
            // always true.
            return a != null && a.Equals(b);
        }

        /// <summary>
        /// Overaloads the != operator (<see cref="Equals"/>).
        /// </summary>
        /// <param name="a">The first <see cref="Money"/> object.</param>
        /// <param name="b">The second <see cref="Money"/> object.</param>
        /// <returns>False if the two <see cref="Money"/> objects are equal, true otherwise.</returns>
        public static bool operator !=(Money a, Money b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Overaloads the != operator (<see cref="Equals"/>).
        /// </summary>
        /// <param name="a">The <see cref="Money"/> object.</param>
        /// <param name="b">The double value.</param>
        /// <returns>False if the <see cref="Money"/> object and the double value are equal, true otherwise.</returns>
        public static bool operator !=(Money a, double b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Overloads the > operator (<see cref="CompareTo"/>).
        /// </summary>
        /// <param name="a">The first <see cref="Money"/> object.</param>
        /// <param name="b">The second <see cref="Money"/> object.</param>
        /// <returns>True if the first <see cref="Money"/> object is larger, false otherwise.</returns>
        public static bool operator >(Money a, Money b)
        {
            if (ReferenceEquals(a, b))
            {
                return false;
            }
            // If a is null and b is not, the result is false. Both null was already handled by the
            // reference check.
            if (((object)a == null) && (object)b != null)
            {
                return false;
            }

            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Overloads the > operator (<see cref="CompareTo"/>).
        /// </summary>
        /// <param name="a">The <see cref="Money"/> object.</param>
        /// <param name="b">The double value.</param>
        /// <returns>True if the <see cref="Money"/> object is larger, false otherwise.</returns>
        public static bool operator >(Money a, double b)
        {
            return a != null && a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Overloads the &lt; operator (<see cref="CompareTo"/>).
        /// </summary>
        /// <param name="a">The first <see cref="Money"/> object.</param>
        /// <param name="b">The second <see cref="Money"/> object.</param>
        /// <returns>True if the first <see cref="Money"/> object is smaller, false otherwise.</returns>
        public static bool operator <(Money a, Money b)
        {
            if (ReferenceEquals(a, b))
            {
                return false;
            }
            // A null left operand counts as smaller than any non-null Money.
            if (((object)a == null) && (object)b != null)
            {
                return true;
            }

            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Overloads the &lt; operator (<see cref="CompareTo"/>).
        /// </summary>
        /// <param name="a">The <see cref="Money"/> object.</param>
        /// <param name="b">The double value.</param>
        /// <returns>True if the <see cref="Money"/> object is smaller, false otherwise.</returns>
        public static bool operator <(Money a, double b)
        {
            // A null Money counts as smaller than any double.
            return a == null || a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Overloads the GetHascode function (<see cref="GetHashCode"/>).
        /// </summary>
        /// <returns>The Value of the money object cast as int.</returns>
        public override int GetHashCode()
        {
            // The hash is the amount in hundredths cut to int, and it ignores the currency. This
            // stays consistent with Equals, which only returns true when the currencies match.
            return (int)Amount;
        }

        #endregion

        #region Serialization

        internal void ReadFrom(IJsonNode dictionary)
        {
            // This format reads amount_dec as Int32, so the amount is limited to the int range,
            // and it uses a different key than the other ReadFrom.
            Amount = dictionary.GetOrAddDictionary("amount_dec").Int32Value;
            Currency = dictionary.GetOrAddDictionary("currency").StringValue;

            // Only a missing or empty currency is rejected. A zero amount is accepted, whatever
            // the message says.
            if (!IsInitialized())
            {
                throw new InvalidOperationException("Money value cannot be zero");
            }
        }

        internal void ReadFrom(IJsonValue map)
        {
            Amount = map[Keys.Value].Int64Value;
            Currency = map["currency"].StringValue;

            if (!IsInitialized())
            {
                throw new InvalidOperationException("Money value cannot be <zro>");
            }
        }

        internal void WriteTo(IJsonWriter writer)
        {
            using (writer.BeginObject())
            {
                // The amount is written in hundredths under Keys.Value, which is the same shape
                // the IJsonValue ReadFrom reads.
                writer.WriteProperty(Keys.Value, Amount);
                writer.WriteProperty("currency", Currency);
            }
        }

        #endregion

        #region Debuging

        /// <summary>
        /// Creates a formatted string describing a Money object.
        /// </summary>
        /// <returns>The currency of the Money object together with its value.</returns>
        public override string ToString()
        {
            // With the "#.00" format, values below one have no leading digit. For example, 0.5
            // prints as ".50".
            return Currency + " " + Value.ToString("#.00");
        }

        #endregion
    }
}
