namespace Pridavex.GarneMex.API.Model
{
    /// <summary>Describes a coin pack item.</summary>
    public sealed class CoinPack : GameItem
    {
        Money _coinsValue;

        internal CoinPack(Game game, IJsonValue data) :
            base(game, data)
        { }

        /// <summary>Gets the Coins value of the coin pack.</summary>
        /// <remarks>
        /// The Coins value specifies which amount of Coins the user gets
        /// when receiving the pack.
        /// </remarks>
        public Money Value
        {
            get { return _coinsValue; }
            private set { _coinsValue = value; }
        }

        /// <summary>
        /// A value needs both the amount key and the currency key; LoadFrom applies the same test.
        /// </summary>
        internal static bool HasValueData(IJsonValue data) {
            if (data == null) {
                return false;
            }
            return data.Contains(StringTable.Get(-1558467999)) && data.Contains(StringTable.Get(-1558467976));
        }

        internal override void LoadFrom(IJsonValue jdata)
        {
            base.LoadFrom(jdata);

            if (jdata.Contains(StringTable.Get(-1558467999)) && jdata.Contains(StringTable.Get(-1558467976))) {
                Value = new Money(jdata[StringTable.Get(-1558467999)].Int64Value, jdata[StringTable.Get(-1558467976)].StringValue);
            }
            else {
                // Reset to null so a reload without value data clears an earlier value.
                Value = null;
            }
        }
    }
}
