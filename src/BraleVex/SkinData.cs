/*
 * Keeps the saved state of one hero, leader or pet skin as two child flags: unlocked and equipped.
 * Buy first checks CanPay, which allows only skins whose UnlockCondition is 2. It then pays the
 * price and currency from GetCost and GetCostCurrency through the currency group, and calls Unlock
 * only if that payment succeeds. Unlock raises an UnlockSkinEvent the first time only. Both price
 * and currency switch to their event variants while the server's current event equals the skin's
 * EventType. The icon name is built from the owner and skin ids and the resulting sprite is
 * cached.
 */
using System;
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class SkinData : DataGroup, IComparable<SkinData>
    {
        BoolData mUnlocked;
        BoolData mEquiped;
        Sprite mIcon;
        SkinType mSkinType;
        public SkinDefinition baseData { get; private set; }
        public bool Unlocked { get { return mUnlocked.getValue (); } }
        public bool Equiped { get { return mEquiped.getValue (); } }

        public SkinData (int pId, SkinDefinition pBaseData, SkinType pSkinType) : base (pId)
        {
            baseData = pBaseData;
            // The unlocked and equipped flags are registered as children 0 and 1 of this skin's
            // group.
            mUnlocked = addData<BoolData> (new BoolData (0));
            mEquiped = addData<BoolData> (new BoolData (1));
            mSkinType = pSkinType;
        }

        public void Unlock ()
        {
            // Returning early keeps UnlockSkinEvent from being raised again for a skin that is
            // already unlocked.
            if (mUnlocked.getValue ())
                return;
            mUnlocked.setValue (true);
            RGame.raiseEvent (new UnlockSkinEvent (getId (), mSkinType));
        }

        public int CompareTo (SkinData other)
        {
            // List.Sort in SkinGroup relies on this, so skins are ordered by SkinDefinition's own
            // comparison.
            return baseData.CompareTo (other.baseData);
        }

        public void Equip (bool pValue)
        {
            mEquiped.setValue (pValue);
        }

        public bool Buy ()
        {
            // CanPay repeats the cost and currency lookup, so the same event check decides both
            // whether to buy and what is paid.
            if (!CanPay ())
                return false;
            int cost = GetCost ();
            int currencyType = GetCostCurrency ();
            if (GameData.getInstance ().currencyGroup.Pay (currencyType, cost)) {
                Unlock ();
                return true;
            }
            return false;
        }

        public Sprite GetIcon ()
        {
            // Only a non-null sprite is cached, so a lookup that returned null is tried again on
            // the next call.
            if (mIcon != null) {
                return mIcon;
            }
            // The owner id is shifted by one and padded to two digits: ownerId 4 with skinId 2 on
            // a hero skin gives "hero_05_2". PadLeft never truncates, so ownerId 99 gives "100".
            string id = (baseData.ownerId + 1).ToString ().PadLeft (2, '0');
            string skinIconName = "";
            switch (mSkinType) {
            case SkinType.HeroSkin:
                skinIconName = string.Format ("hero_{0}_{1}", id, baseData.skinId);
                break;
            case SkinType.LeaderSkin:
                skinIconName = string.Format ("leader_{0}_{1}", id, baseData.skinId);
                break;
            case SkinType.PetSkin:
                skinIconName = string.Format ("pet_{0}_{1}", id, baseData.skinId);
                break;
            }
            return mIcon = GeneralSetting.instance.GetSkinIcon (skinIconName, mSkinType);
        }

        public int GetCost ()
        {
            int pUnlockConditionValue = baseData.UnlockConditionValue;
            int pUnlockConditionValueEvent = baseData.UnlockConditionValueEvent;

            int skinEventType = baseData.EventType;
            // With the matching event active, the event price UnlockConditionValueEvent replaces
            // UnlockConditionValue.
            if (ServerManager.GetCurrentEvent () == skinEventType)
                return pUnlockConditionValueEvent;
            return pUnlockConditionValue;
        }

        public int GetCostCurrency ()
        {
            int pCurrencyType = baseData.CurrencyType;
            int pCurrencyTypeEvent = baseData.CurrencyTypeEvent;

            int currentEventType = ServerManager.GetCurrentEvent ();
            int skinEventType = baseData.EventType;
            // Uses the same event test as GetCost, so an event price is always paired with the
            // event currency.
            if (currentEventType == skinEventType)
                return pCurrencyTypeEvent;
            return pCurrencyType;
        }

        public bool CanPay ()
        {
            // Any UnlockCondition other than 2 makes the skin unbuyable here, whatever the
            // player's balance.
            if (baseData.UnlockCondition == 2) {
                int cost = GetCost ();
                int currencyType = GetCostCurrency ();
                return GameData.getInstance ().currencyGroup.CanPay (currencyType, cost);
            }
            return false;
        }

        public bool IsBondWithBundle ()
        {
            // A BundlerPackBonded of -1 marks a skin with no bundle. Otherwise the result is true
            // only if the shop finds the bundle and that bundle's CanShow returns true.
            if (baseData.BundlerPackBonded != -1) {
                BundleData bundle = GameData.getInstance ().shopItemGroup.GetBundle (baseData.BundlerPackBonded);
                if (bundle != null) {
                    if (bundle.CanShow ())
                        return true;
                }
            }
            return false;
        }

        public BundleData GetBondBundle ()
        {
            return GameData.getInstance ().shopItemGroup.GetBundle (baseData.BundlerPackBonded);
        }
    }
}
