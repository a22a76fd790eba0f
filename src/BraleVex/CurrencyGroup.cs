/*
 * Owns a set of currency balances, split into large-number currencies and int currencies, each
 * kept in a dictionary keyed by currency id. The constructor registers their stored records as
 * children of this group and puts the lifetime counters into a nested dashboard group. Callers use
 * add, CanPay/Pay and read methods keyed by id; each finds the entry in whichever dictionary holds
 * it, and gives false, zero or "null" when none does. load and resetData run the base group first
 * and then re-parse the big-number balances from their stored strings.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class CurrencyGroup : DataGroup
    {
        /// <summary>
        /// These aliases share their values with the event currency ids in IDs, so each one refers
        /// to whatever currency record uses that event id.
        /// </summary>
        public const int CURRENCY_CONSTRUCTION = IDs.CURRENCY_NEW_YEAR;
        public const int CURRENCY_BOOSTER_ADD_ATTACK_SPEED = IDs.CURRENCY_VALENTINE;
        public const int CURRENCY_BOOSTER_ADD_ATTACK_DAMAGE = IDs.CURRENCY_EASTER;
        public const int CURRENCY_BOOSTER_ADD_GOLD_PERCENT = IDs.CURRENCY_HALLOWEEN;
        public const int CURRENCY_BOOSTER_ADD_SPEED = IDs.CURRENCY_CHRISTMAS;

        private Dictionary<int, BigNumberCurrency> mBigCurrency;
        private Dictionary<int, NumberCurrency> mNumberCurrency;

        public CurrencyGroup(int pId) : base(pId)
        {
            mBigCurrency = new Dictionary<int, BigNumberCurrency>();
            addBigCurrency(0, "0", true);
            addBigCurrency(2, "0", true);
            // The boss HP entry passes false, so its string record is not added to this group.
            addBigCurrency(CurrencyId.BOSS_HP, "0", false);

            mNumberCurrency = new Dictionary<int, NumberCurrency>();

            // bind some currency record to their group
            addNumberCurrency(CurrencyId.GEM, 0, this);
            addNumberCurrency(CurrencyId.CRYSTAL, 0, this);
            addNumberCurrency(CurrencyId.FOOD, 0, this);
            addNumberCurrency(CurrencyId.BRICK, 0, this);
            // The range is inclusive: every id from CURRENCY_NEW_YEAR through CURRENCY_CHRISTMAS
            // gets an int currency, so an event id must lie inside this range to get a record.
            for (int i = IDs.CURRENCY_NEW_YEAR; i <= IDs.CURRENCY_CHRISTMAS; i++)
            {
                addNumberCurrency(i, 0, this); // the event currencies (the HUD shows them, event deals are priced in them)
            }

            // create another group for dashboard
            var lGroup = addData(new DataGroup(DataId.GROUP_DASHBOARD));
            addNumberCurrency(CurrencyId.GEM_LIFETIME, 0, lGroup);
            addNumberCurrency(CurrencyId.BOSS_DEFEATED, 0, lGroup);
            addNumberCurrency(CurrencyId.KINGDOM_KICKED, 0, lGroup);
            addNumberCurrency(CurrencyId.KINGDOM_WOOD_KICKED, 0, lGroup);
            addNumberCurrency(CurrencyId.ENEMIES_KILLED, 0, lGroup);
        }

        private void addBigCurrency(int pId, string pDefaultValue, bool pSaveToGroup)
        {
            // The same id serves as the record id and as the currency id raised in change events.
            // Dictionary.Add throws on a duplicate key, so each id can be registered only once.
            mBigCurrency.Add(pId, new BigNumberCurrency(pId, pId, pDefaultValue, pSaveToGroup ? this : null));
        }

        private void addNumberCurrency(int pId, int pDefaultValue, DataGroup pGroup)
        {
            mNumberCurrency.Add(pId, new NumberCurrency(pId, pId, pDefaultValue, pGroup));
        }

        public void addCurrency(int pCurrencyId, BigNumberAlpha pValue)
        {
            if (mBigCurrency.ContainsKey(pCurrencyId))
            {
                mBigCurrency[pCurrencyId].addValue(pValue);
            }
        }

        /// <summary>
        /// The int amount goes to the big-number entry and to the int entry for this id, whichever
        /// exist; an unknown id is ignored.
        /// </summary>
        public void addCurrency(int pCurrencyId, int pValue)
        {
            if (mBigCurrency.ContainsKey(pCurrencyId))
            {
                mBigCurrency[pCurrencyId].addValue(new BigNumberAlpha(pValue));
            }

            if (mNumberCurrency.ContainsKey(pCurrencyId))
            {
                mNumberCurrency[pCurrencyId].addValue(pValue);
            }
        }

        /// <summary>
        /// Only big-number currencies are checked; an int currency id yields false here.
        /// </summary>
        public bool CanPay(int pCurrencyId, BigNumberAlpha pValue)
        {
            BigNumberCurrency c = null;
            if (mBigCurrency.TryGetValue(pCurrencyId, out c))
            {
                return c.canPay(pValue);
            }

            return false;
        }

        public bool Pay(int pCurrencyId, BigNumberAlpha pValue)
        {
            BigNumberCurrency c = null;
            if (mBigCurrency.TryGetValue(pCurrencyId, out c))
            {
                return c.Pay(pValue);
            }

            return false;
        }


        /// <summary>
        /// Looks up only int currencies; an unknown id returns false and changes nothing.
        /// </summary>
        public bool Pay(int pCurrencyId, int pValue)
        {
            NumberCurrency c = null;
            if (mNumberCurrency.TryGetValue(pCurrencyId, out c))
            {
                return c.Pay(pValue);
            }

            return false;
        }

        public bool CanPay(int pCurrencyId, int pValue)
        {
            // FREE and a zero price are always affordable, even when the id has no entry.
            if (pCurrencyId == CurrencyId.FREE || pValue == 0)
            {
                return true;
            }

            NumberCurrency c = null;
            if (mNumberCurrency.TryGetValue(pCurrencyId, out c))
            {
                return c.canPay(pValue);
            }

            return false;
        }

        /// <summary>
        /// Finds the id by scanning each dictionary in turn: big-number balances are formatted with
        /// GetKKKString, int balances with plain ToString, and an unknown id yields the literal
        /// text "null".
        /// </summary>
        public string GetDisplay(int pCurrencyId)
        {
            foreach (var kvp in mBigCurrency)
            {
                if (kvp.Key == pCurrencyId)
                {
                    return kvp.Value.CurrentValue.GetKKKString();
                }
            }

            foreach (var kvp in mNumberCurrency)
            {
                if (kvp.Key == pCurrencyId)
                {
                    return kvp.Value.CurrentValue.getValue().ToString();
                }
            }

            return "null";
        }

        /// <summary>
        /// Int balances are converted into a new BigNumberAlpha so callers can treat both kinds
        /// alike; an unknown id gives BigNumberAlpha.Zero.
        /// </summary>
        public BigNumberAlpha GetValue(int pCurrencyId)
        {
            foreach (var kvp in mBigCurrency)
            {
                if (kvp.Key == pCurrencyId)
                {
                    return kvp.Value.CurrentValue;
                }
            }

            foreach (var kvp in mNumberCurrency)
            {
                if (kvp.Key == pCurrencyId)
                {
                    return BigNumberAlpha.Create(kvp.Value.CurrentValue.getValue());
                }
            }

            return BigNumberAlpha.Zero;
        }

        /// <summary>
        /// Only int currencies are searched, so a big-number id or an unknown id returns 0.
        /// </summary>
        public int GetNumberValue(int pCurrencyId)
        {
            foreach (var kvp in mNumberCurrency)
            {
                if (kvp.Key == pCurrencyId)
                {
                    return kvp.Value.CurrentValue.getValue();
                }
            }

            return 0;
        }

        /// <summary>
        /// base.load runs first so the string records registered with the group hold their stored
        /// values before each big-number currency parses its string into CurrentValue. Int
        /// currencies need no second pass because their IntegerData is itself the registered
        /// record.
        /// </summary>
        public override void load()
        {
            base.load();
            foreach (var kvp in mBigCurrency)
            {
                kvp.Value.load();
            }
        }

        /// <summary>
        /// Same order as load: the group's records are reset first, then each big-number balance is
        /// re-parsed from its string.
        /// </summary>
        public override void resetData()
        {
            base.resetData();
            foreach (var kvp in mBigCurrency)
            {
                kvp.Value.resetData();
            }
        }

        /// <summary>
        /// Id 2 is the big-number currency that these Holy helpers read and change.
        /// </summary>
        public void addHoly(BigNumberAlpha pValue)
        {
            addCurrency(2, pValue);
        }

        public bool canPayHoly(BigNumberAlpha pValue)
        {
            return CanPay(2, pValue);
        }

        public bool payHoly(BigNumberAlpha pValue)
        {
            return Pay(2, pValue);
        }

        public void addGem(int pValue)
        {
            addCurrency(CurrencyId.GEM, pValue);
        }

        public bool canPayGem(int pValue)
        {
            return CanPay(CurrencyId.GEM, pValue);
        }

        public bool payGem(int pValue)
        {
            return Pay(CurrencyId.GEM, pValue);
        }

        public void addCrystal(int pValue)
        {
            addCurrency(CurrencyId.CRYSTAL, pValue);
        }

        public bool canPayCrystal(int pValue)
        {
            return CanPay(CurrencyId.CRYSTAL, pValue);
        }

        public bool payCrystal(int pValue)
        {
            return Pay(CurrencyId.CRYSTAL, pValue);
        }

        public void addBrick(int pValue)
        {
            addCurrency(CurrencyId.BRICK, pValue);
        }

        public bool canPayBrick(int pValue)
        {
            return CanPay(CurrencyId.BRICK, pValue);
        }

        public bool payBrick(int pValue)
        {
            return Pay(CurrencyId.BRICK, pValue);
        }

        /// <summary>
        /// Read-only view of the int FOOD balance; 0 if the entry is missing.
        /// </summary>
        public int food
        {
            get
            {
                return GetNumberValue(CurrencyId.FOOD);
            }
        }

        public void addFood(int pValue)
        {
            addCurrency(CurrencyId.FOOD, pValue);
        }

        public bool canPayFood(int pValue)
        {
            return CanPay(CurrencyId.FOOD, pValue);
        }

        public bool payFood(int pValue)
        {
            return Pay(CurrencyId.FOOD, pValue);
        }

        /// <summary>
        /// Big-number currencies are searched first and the method stops at the first match;
        /// clearing adds the negated balance, so a change event is raised only when the balance was
        /// non-zero.
        /// </summary>
        public void ClearCurrency(int pCurrencyId)
        {
            foreach (var kvp in mBigCurrency)
            {
                if (kvp.Key == pCurrencyId)
                {
                    kvp.Value.ClearValue();
                    return;
                }
            }

            foreach (var kvp in mNumberCurrency)
            {
                if (kvp.Key == pCurrencyId)
                {
                    kvp.Value.ClearValue();
                    return;
                }
            }
        }
    }
}
