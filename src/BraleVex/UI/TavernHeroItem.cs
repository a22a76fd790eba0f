/*
 * Runs the tavern's gear and evolve section for the hero in TavernPanel.selectedHero. Refresh
 * binds three EquipmentSlotDisplay objects to the hero's gear slots, keeps or picks a selected
 * slot, and sets the evolve and upgrade buttons and the requirement text. SelectItem fills the
 * info board for one slot. Slot displays call back into SelectItem, OpenCraftPopup and Refresh,
 * and currency change events re-check whether the buttons can be paid for. The craft popup is
 * created from a prefab the first time it is needed.
 */
using BraleVex;
using BraleVex.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class TavernHeroItem : MonoBehaviour
    {
        /// <summary>
        /// Maps display index to gear slot index. mGearSlots needs at least as many entries as this
        /// array, in the same order.
        /// </summary>
        private static int[] SLOTS = new int[] { 0, 1, 2 };

        [SerializeField]
        private GameObject mItemNotification = default;

        [Header("Items")]
        [SerializeField]
        private EquipmentSlotDisplay[] mGearSlots = default;

        [Header("Item Details")]
        [SerializeField]
        private RectTransform mItemIndicator;

        [SerializeField]
        private GameObject mItemInfoBoard = default;

        [SerializeField]
        private TextMeshProUGUI mTxtBonus = default;

        [SerializeField]
        private TextMeshProUGUI mTxtItemsName = default;

        [SerializeField]
        private TextMeshProUGUI mTxtItemsRarity = default;

        [Header("Action")]
        [SerializeField]
        private BuyButtonTMP mBtnEnvole = default;

        [SerializeField]
        private BuyButtonTMP mBtnUpgrade = default;

        [SerializeField]
        private TextMeshProUGUI mTxtRequirement = default;

        [Header("Prefab")]
        [SerializeField]
        private UpgradeItemPopup mPopupItem = default;

        [Header("Cheat")]
        [SerializeField]
        private ExtButton mBtnCheat = default;

        [SerializeField]
        private ExtButton mBtnDegenerate = default;

        /// <summary>
        /// Kept across Refresh calls for the same hero so the selection survives redraws; cleared
        /// when the hero id changes.
        /// </summary>
        private EquipmentSlotDisplay mSelectedSlot = default;

        public GameData GameData
        {
            get { return BraleVex.GameData.getInstance(); }
        }

        public TavernPanel TavernPanel
        {
            get { return MainPanel.instance.TavernPanel; }
        }

        public UpgradeItemPopup CraftPopup
        {
            get { return mPopupItem; }
        }

        /// <summary>
        /// -1 means no hero. Refresh compares against it to detect a hero switch.
        /// </summary>
        private int mCurrentHeroId = -1;

        // Start is called before the first frame update
        void Start()
        {
            mBtnEnvole.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(3, false);
            mBtnUpgrade.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(3, false);
            mBtnEnvole.onClick.AddListener(OnBtnEvole_Pressed);
            mBtnUpgrade.onClick.AddListener(OnBtnUpgrade_Pressed);
            mBtnUpgrade.SetActive(false);
        }

        private void OnEnable()
        {
            // The cheat buttons show only when DevSetting.CheatHeroes is set, and this is checked
            // each time the item is enabled.
            mBtnCheat.SetActive(DevSetting.CheatHeroes);
            mBtnDegenerate.SetActive(DevSetting.CheatHeroes);
        }

        public void Refresh()
        {
            // Example: going from hero 2 to hero 5 clears mSelectedSlot, so the first displayable
            // slot of hero 5 gets selected below. Refreshing hero 5 again keeps its slot.
            HeroData selectedHero = TavernPanel.selectedHero;
            int id = selectedHero != null ? selectedHero.getId() : -1;
            if (mCurrentHeroId != id)
            {
                //refreshed different hero
                mSelectedSlot = null;
            }
            mCurrentHeroId = id;

            // With no hero, the slots keep whatever they last showed.
            if (selectedHero == null)
            {
                return;
            }

            for (int i = 0; i < SLOTS.Length; i++)
            {
                EquipmentData data = selectedHero.GetGear(SLOTS[i]);
                mGearSlots[i].Init(SLOTS[i], data);
            }

            // If no slot is displayable, the selection stays null and the info board stays hidden.
            if(mSelectedSlot == null)
            {
                mItemInfoBoard.SetActive(false);
                //select first slot
                foreach(EquipmentSlotDisplay slot in mGearSlots)
                {
                    if (slot.displayable)
                    {
                        SelectItem(slot);
                        break;
                    }
                }
            }

            mTxtRequirement.text = "";
            if (selectedHero.rarity < 4) //can evole
            {
                bool evolable = selectedHero.CanEvolve();
                mBtnEnvole.SetActive(true);
                mBtnEnvole.enabledExt = evolable;
                mBtnEnvole.txtPrice.text = selectedHero.GetEvoleCost() + "";
                if (!evolable)
                {
                    mTxtRequirement.text = selectedHero.GetEvoleRequirementMessage();
                }
            } else
            {
                mBtnEnvole.SetActive(false);
            }
            // The requirement box shows only when a message was set, which happens only when the
            // hero's rarity is below 4 and CanEvolve is false.
            mTxtRequirement.transform.parent.SetActive(!string.IsNullOrEmpty(mTxtRequirement.text));
            if (mSelectedSlot != null)
            {
                mBtnUpgrade.txtPrice.text = mSelectedSlot.data.GetUpgradeCost() + "";
                mBtnUpgrade.enabledExt = mSelectedSlot.data.CanUpgrade();
            }


            //Check notification
            CheckNotification();
        }

        /// <summary>
        /// Ignores every currency except id 3, the one shown on both button icons. Upgrade is
        /// enabled by affordability alone, while evolve also needs CanEvolve.
        /// </summary>
        public void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            if (e.currencyId != 3) return;
            if (mSelectedSlot != null)
            {
                int nextUpgradeCost = mSelectedSlot.data.GetUpgradeCost();
                mBtnUpgrade.enabledExt = GameData.currencyGroup.canPayCrystal(nextUpgradeCost);
            }
            HeroData selectedhero = TavernPanel.selectedHero;
            if (selectedhero == null) return;
            int evoleCost = selectedhero.GetEvoleCost();
            mBtnEnvole.enabledExt = GameData.currencyGroup.canPayCrystal(evoleCost) && selectedhero.CanEvolve();
        }

        /// <summary>
        /// Matches by reference to the bound EquipmentData and returns null when no slot holds it.
        /// </summary>
        public EquipmentSlotDisplay GetSlot(EquipmentData pData)
        {
            foreach (EquipmentSlotDisplay display in mGearSlots)
            {
                if (display.data == pData) {
                    return display;
                }
            }
            return null;
        }

        /// <summary>
        /// Scales the chosen slot to 1.1 and resets the others to 1 before filling the board.
        /// </summary>
        public void SelectItem(EquipmentSlotDisplay pSlot)
        {
            mSelectedSlot = pSlot;
            foreach (EquipmentSlotDisplay slotDisplay in mGearSlots)
            {
                if(slotDisplay == pSlot)
                {
                    slotDisplay.transform.localScale = Vector3.one * 1.1f;
                } else
                {
                    slotDisplay.transform.localScale = Vector3.one;
                }
            }
            EquipmentData data = mSelectedSlot.data;
            bool itemAvailable = mSelectedSlot != null && data.HasItem();
            // The board stays hidden for locked slots or slots without an item. Otherwise it still
            // hides when rarity is below 1, though the name, rarity and bonus text are filled
            // either way.
            if (mSelectedSlot == null || !data.IsUnlocked() || !itemAvailable)
            {
                mItemInfoBoard.SetActive(false);
                return;
            }
            int rarity = data.GetCurrentRarity();
            mItemInfoBoard.SetActive(rarity >= 1);//only display info board if there is item info
            mTxtItemsName.text = data.GetName();
            RectTransform slotTransform = pSlot.GetComponent<RectTransform>();

            // Only the x position follows the slot, so the indicator slides sideways under the
            // selected slot.
            mItemIndicator.position = new Vector2(slotTransform.position.x, mItemIndicator.position.y);

            mTxtItemsRarity.text = GeneralSetting.instance.GetRarityName(rarity, true).ToUpper();
            mTxtBonus.text = data.GetBonusDescription(true, false);
            mBtnUpgrade.enabledExt = data.CanUpgrade();
            mBtnUpgrade.txtPrice.text = data.GetUpgradeCost() + "";
        }

        /// <summary>
        /// On first use, mPopupItem still refers to the prefab asset. It is replaced by an instance
        /// under the tavern panel, so later calls skip this block and reuse that instance. The hide
        /// handler added here refreshes this panel and the selected slot each time the popup
        /// closes.
        /// </summary>
        public void OpenCraftPopup(EquipmentData pItem)
        {
            if (pItem == null) return;
            //Spawn popup from prefab
            if (mPopupItem.gameObject.IsPrefab())
            {
                mPopupItem = Instantiate(mPopupItem, TavernPanel.transform);
                mPopupItem.SetActive(false);
                mPopupItem.Init();
                UpgradeItemPopup popup = mPopupItem;
                popup.onDidHide += delegate ()
                {
                    Refresh();
                    mSelectedSlot.Refresh();
                };
            }


            mPopupItem.Init(pItem);
            TavernPanel.PushPanel(mPopupItem, false, true, true);
        }

        /// <summary>
        /// Redraws only when Evolve reports success.
        /// </summary>
        private void OnBtnEvole_Pressed()
        {
            if (TavernPanel.selectedHero.Evolve())
            {
                Refresh();
                if (mSelectedSlot != null)
                {
                    mSelectedSlot.Refresh();
                }
            }
        }

        private void OnBtnUpgrade_Pressed()
        {
            if (mSelectedSlot.data.Upgrade())
            {
                mSelectedSlot.Refresh();
            }
        }

        /// <summary>
        /// Uses the same rules as the hero slot dot, minus rank-up. The dot shows when the unlocked
        /// selected hero can evolve, or when any of its gears can move to the next rarity or craft
        /// at least one.
        /// </summary>
        public void CheckNotification()
        {
            mItemNotification.SetActive(false);
            HeroData heroData = TavernPanel.selectedHero;
            if (heroData == null || !heroData.isUnlocked()) return;
            if (heroData.CanEvolve())
            {
                mItemNotification.SetActive(true);
            }
            else
            {
                List<EquipmentData> equips = heroData.GetAllGears();
                for (int i = 0; i < equips.Count; i++)
                {
                    EquipmentData data = equips[i];
                    if (data.CanUpToNextRarity())
                    {
                        mItemNotification.SetActive(true);
                    }
                    else
                    if (data.CanCraftAtleastOne())
                    {
                        mItemNotification.SetActive(true);
                    }
                }
            }
        }
    }
}
