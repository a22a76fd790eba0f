/*
 * A GameEvent naming a currency id and an additional value, held both as an int and as a
 * BigNumberAlpha. The constructor stores all three as given.
 */
using ralderix;

namespace BraleVex
{
    public class CurrencyChangeEvent : GameEvent
    {
        public int currencyId;
        public int additionalValue;
        public BigNumberAlpha additionalValueBig;

        public CurrencyChangeEvent(int pCurrencyId, int pAdditionalValue, BigNumberAlpha pAdditionalValueBig)
        {
            currencyId = pCurrencyId;
            additionalValue = pAdditionalValue;
            additionalValueBig = pAdditionalValueBig;
        }
    }
}
