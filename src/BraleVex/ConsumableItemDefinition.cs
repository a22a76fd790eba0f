/*
 * A serializable consumable definition that adds id, display name, price and currency to the
 * parsed shop attributes, and can be sorted.
 */
namespace BraleVex
{
    [System.Serializable]
    public class ConsumableItemDefinition : MerchadiseAttributes, System.IComparable<ConsumableItemDefinition>
    {
        public int id;
        public string defaultName;
        public float defaultPrice;
        public int currencyId;

        /// <summary>
        /// Orders by currency, then price, then id; two items in currency 1 priced 10 and 5 sort
        /// the 5 first.
        /// </summary>
        public int CompareTo(ConsumableItemDefinition other)
        {
            if (currencyId != other.currencyId) {
                return currencyId.CompareTo(other.currencyId);
            }

            if (defaultPrice != other.defaultPrice) {
                return defaultPrice.CompareTo(other.defaultPrice);
            }

            return id.CompareTo(other.id);
        }
    }
}
