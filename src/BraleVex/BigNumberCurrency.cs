/*
 * Tracks one large-number currency balance whose stored form is a string record, which may be
 * registered with a DataGroup. The constructor starts the in-memory balance at zero, so load or
 * resetData must run to parse the stored string into CurrentValue. Each successful add or payment
 * writes the new balance back into the string, saves it, and raises a CurrencyChangeEvent carrying
 * the signed change.
 */
using System;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    internal class BigNumberCurrency
    {
        private StringData mValueString;
        private int mCurrencyId;

        public BigNumberAlpha CurrentValue
        {
            get;
            private set;
        }

        public BigNumberCurrency(int pId, int pCurrencyId, string pValue, DataGroup pGroup)
        {
            mCurrencyId = pCurrencyId;
            mValueString = new StringData(pId, pValue);
            if (pGroup != null)
            {
                pGroup.addData(mValueString);
            }

            // Until load() parses the stored string, the balance reads as zero whatever pValue is;
            // pValue only seeds the string record.
            CurrentValue = BigNumberAlpha.Zero;
        }

        public void addValue(BigNumberAlpha pValue)
        {
            // Null or zero amounts return early, so they cause no save and no event.
            if (pValue != null && pValue.CompareTo(0f) != 0)
            {
                CurrentValue.Add(pValue);
                onValueChanged(pValue);
            }
        }

        public bool canPay(BigNumberAlpha pValue)
        {
            return CurrentValue.CompareTo(pValue) >= 0;
        }

        public bool Pay(BigNumberAlpha pValue)
        {
            if (canPay(pValue))
            {
                CurrentValue.Subtract(pValue);
                // The event carries the change as a negative amount, e.g. paying 500 reports -500.
                onValueChanged(pValue * -1f);
                return true;
            }

            return false;
        }

        private void onValueChanged(BigNumberAlpha pAdditionalValue)
        {
            mValueString.setValue(CurrentValue.GetString(true));
            mValueString.save();
            // The int change slot is 0 here and the big-number delta carries the amount, the
            // reverse of the event NumberCurrency raises.
            RGame.raiseEvent(new CurrencyChangeEvent(mCurrencyId, 0, pAdditionalValue));
        }

        public void load()
        {
            CurrentValue = BigNumberAlpha.Create(mValueString.getValue());
        }

        public void resetData()
        {
            CurrentValue = BigNumberAlpha.Create(mValueString.getValue());
        }

        public void ClearValue()
        {
            // Clearing goes through addValue with the negated balance, so it is saved and reported
            // like any other change; a zero balance does nothing.
            addValue(CurrentValue * -1f);
        }
    }
}
