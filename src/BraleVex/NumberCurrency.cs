/*
 * Tracks one integer currency balance whose IntegerData is both the live value and the stored
 * record, and may be registered with a DataGroup. Adds and payments change it, save it and raise a
 * CurrencyChangeEvent with the signed int change and no big-number delta.
 */
using ralderix;

namespace BraleVex
{
    internal class NumberCurrency
    {
        private int mCurrencyId;

        public IntegerData CurrentValue
        {
            get;
            private set;
        }

        public NumberCurrency(int pId, int pCurrencyId, int pValue, DataGroup pGroup)
        {
            mCurrencyId = pCurrencyId;
            CurrentValue = new IntegerData(pId, pValue);
            if (pGroup != null)
            {
                pGroup.addData(CurrentValue);
            }
        }

        public void addValue(int pValue)
        {
            // Zero amounts are ignored, so they cause no save and no event.
            if (pValue != 0)
            {
                CurrentValue.addValue(pValue);
                onValueChanged(pValue);
            }
        }

        public bool canPay(int pValue)
        {
            // E.g. a balance of 50 can pay 50 but not 51.
            return CurrentValue.getValue() >= pValue;
        }

        public bool Pay(int pValue)
        {
            if (canPay(pValue))
            {
                CurrentValue.addValue(-pValue);
                onValueChanged(pValue * -1);
                return true;
            }

            return false;
        }

        private void onValueChanged(int pAdditionalValue)
        {
            CurrentValue.save();
            RGame.raiseEvent(new CurrencyChangeEvent(mCurrencyId, pAdditionalValue, null));
        }

        /// <summary>
        /// A zero balance adds 0 and so does nothing.
        /// </summary>
        public void ClearValue()
        {
            addValue(CurrentValue.getValue() * -1);
        }
    }
}
