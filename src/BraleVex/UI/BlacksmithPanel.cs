/*
 * Drives the blacksmith screen, whose Craft and Break tabs share one list of working slots. The
 * sum of the slots' quantity values is checked against the blacksmith's craft or break limit. On
 * Break, holding a gear row from the left scroll view puts that gear into a slot; the output slots
 * then preview the per-rarity totals, and the price is recomputed. On Craft, holding an element
 * slot puts one unit of its rarity into a slot, and the crafting bar shows the chances for the
 * current mix. The craft or break button hands the slot contents to BuildingBlacksmithData; on
 * success the tab is rebuilt and an event is raised. Init must run before OnEnable rebuilds
 * anything, and RefreshBreak registers the listeners that OnDisable removes.
 */
using System.Collections.Generic;
using ralderix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Components;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class BlacksmithPanel : BraleVexBasePanel
    {
        #region ENUMS
        /// <summary>
        /// Selects which content pair SwitchTab shows; both values reuse the same working slots.
        /// Craft is the first value, so it is also the default of mCurrentTab.
        /// </summary>
        public enum BlacksmithTab
        {
            Craft,
            Break
        }
        #endregion

        #region EXPOSED FIELDS
        #region COMMON
        [Separator("Common")]
        [SerializeField]
        TextMeshProUGUI mTxtPanelTitle;
        [SerializeField]
        Tab mTabCraft;
        [SerializeField]
        Tab mTabBreak;

        /// <summary>
        /// Shared input slots for both tabs. On Break a slot with gearId -1 counts as free, and on
        /// Craft a slot with rarity -1 does. Slots past the current limit are initialised as
        /// inactive by the refresh methods.
        /// </summary>
        [SerializeField]
        List<CraftBreakSlot> mWorkingSlots;

        [SerializeField]
        CurrencyShow mCurrencyShow;
        [SerializeField]
        Button mBtnBlackLayer;
        [SerializeField]
        TextMeshProUGUI mTxtMessage;
        #endregion

        #region BREAKING
        [Separator("Break")]
        [SerializeField]
        GameObject mBreakInputContent;
        [SerializeField]
        GameObject mBreakOutputContent;
        [SerializeField]
        BuyButtonTMP mBtnBreak;
        [SerializeField]
        OptimizedVerticalScrollView mLeftScrollView;
        /// <summary>
        /// Break-tab preview with one slot per distinct rarity found in the working slots, filled
        /// by TransferElementsToOuputSlots.
        /// </summary>
        [SerializeField]
        List<ProductElementSlot> mOutputElementSlots;
        #endregion

        #region CRAFTING
        [Separator("Craft")]
        [SerializeField]
        GameObject mCraftInputContent;
        [SerializeField]
        GameObject mCraftOutputContent;
        [SerializeField]
        BuyButtonTMP mBtnCraft;
        [SerializeField]
        RectTransform mElementsGrid;
        /// <summary>
        /// Pooled list: RefreshCraft frees it and obtains one slot per rarity except id 0,
        /// parenting each one to mElementsGrid.
        /// </summary>
        [SerializeField]
        List<MaterialElementSlot> mInputElementSlots;
        /// <summary>
        /// Shows the chances returned by GetCraftChances, and is hidden whenever that call returns
        /// null.
        /// </summary>
        [SerializeField]
        CraftingBar mCraftingBar;
        [SerializeField]
        BlacksmithCraftResultPopup mCraftedPopupPrefab;
        #endregion

        #endregion
        #region PRIVATE FIELDS
        /// <summary>
        /// Instantiated from mCraftedPopupPrefab on the first successful craft and reused for later
        /// ones.
        /// </summary>
        BlacksmithCraftResultPopup mCraftResultPopup;

        /// <summary>
        /// Gear copies listed in the left scroll view, rebuilt on every RefreshBreak. The scroll
        /// view is sized from its count, and FocusToMaterialGearSlot scrolls to positions in this
        /// list.
        /// </summary>
        List<EquipmentRarityCopy> mEquipmentCopies;
        /// <summary>
        /// Set by Init; until then OnEnable skips the tab refresh.
        /// </summary>
        bool mInitialized = false;

        #region VARIABLES
        BlacksmithTab mCurrentTab;

        /// <summary>
        /// Updated only when CheckBrekingPrice or CheckCraftingPrice computes a price. When the
        /// craft inputs cannot craft, mCraftCost keeps its previous value while the button shows 0.
        /// </summary>
        int mBreakCost;
        int mCraftCost;

        /// <summary>
        /// RefreshBreak adds the two listeners only while this is false, and OnDisable removes them
        /// only while it is true, so repeated refreshes do not add them twice.
        /// </summary>
        bool mRegisterEvent;
        #endregion
        #endregion

        #region PROPERTIES
        public GameData GameData { get { return GameData.getInstance(); } }
        public BuildingBlacksmithData BlacksmithData { get { return GameData.buildingGroup.blacksmithData; } }

        public bool InTabCraft { get { return mCurrentTab == BlacksmithTab.Craft; } }

        public BlacksmithTab CurrentTab { get { return mCurrentTab; } }
        public Tab TabCraft { get { return mTabCraft; } }
        public Tab TabBreak { get { return mTabBreak; } }
        public BuyButtonTMP BtnBreak { get { return mBtnBreak; } }
        public BuyButtonTMP BtnCraft { get { return mBtnCraft; } }

        public int BreakCost { get { return mBreakCost; } }
        public int CraftCost { get { return mCraftCost; } }
        #endregion

        #region MONO
        /// <summary>
        /// pFirstRefresh makes SwitchTab rebuild even when the tab has not changed, so each
        /// re-enable shows fresh content for the tab that was last open.
        /// </summary>
        private void OnEnable()
        {
            if (!mInitialized)
            {
                return;
            }
            SwitchTab(mCurrentTab, true);
        }

        /// <summary>
        /// The listeners exist only after RefreshBreak has run during this enable; the flag makes
        /// OnDisable skip removal when they were never added.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            if (mRegisterEvent)
            {
                RGame.removeListener<EquipmentArchivedEvent>(OnEquipmentArchived);
                RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
                mRegisterEvent = false;
            }
        }

        /// <summary>
        /// The listeners are attached before isOn is set, so a change of the craft tab's value
        /// reaches OnTabCraft_Changed. mCurrentTab already starts as Craft, so SwitchTab(Craft)
        /// from that path returns early, and the first Craft rebuild comes from OnEnable.
        /// </summary>
        private void Start()
        {
            mTabCraft.onValueChanged.AddListener(OnTabCraft_Changed);
            mTabBreak.onValueChanged.AddListener(OnTabBreak_Changed);
            mTabCraft.isOn = true;

            mBtnBreak.onClick.AddListener(OnBtnBreack_Pressed);
            mBtnCraft.onClick.AddListener(OnBtnCraft_Pressed);

            // Both buttons show the diamond icon; their prices are checked with canPayCrystal, and
            // OnCurrencyChanged reacts only to diamond changes.
            mBtnBreak.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon((int)Constants.CurrencyType.Diamond);
            mBtnCraft.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon((int)Constants.CurrencyType.Diamond);

            mCurrencyShow.Init((int)Constants.CurrencyType.Diamond);
            mBtnBlackLayer.onClick.AddListener(BtnBack_Pressed);
        }
        #endregion

        /// <summary>
        /// Only marks the panel ready; the content is built by SwitchTab on the next OnEnable or
        /// tab change.
        /// </summary>
        internal override void Init()
        {
            mInitialized = true;
        }

        /// <summary>
        /// Returns the copy at a scroll-view index. An index outside the list is logged and gives
        /// null; for example, index 5 with 5 copies.
        /// </summary>
        public EquipmentRarityCopy GetEquipmenCopytData(int pIndex)
        {
            if (mEquipmentCopies.Count <= pIndex || pIndex < 0)
            {
                Debug.LogError(pIndex);
                return null;
            }
            return mEquipmentCopies[pIndex];
        }

        #region PUBLIC METHODS
        #region BREAK
        /// <summary>
        /// CALLED BY MaterialGearSlot WHEN BEING HOLD
        /// </summary>
        /// <param name="pGearSlot"></param>
        public void SelectMaterialToBreak(MaterialGearSlot pGearSlot)
        {
            // The order matters. The gear goes into a slot first; then the row's remaining count
            // is checked against everything placed for that gear and rarity; then the output
            // preview and price are rebuilt from the updated slots.
            if (InTabCraft) return;

            // Null when the break limit is reached or no slot can take this gear, and in that case
            // nothing changes.
            CraftBreakSlot slot = FindBreakSlot(pGearSlot);
            if (slot == null)
            {
                return;
            }
            slot.AddMaterialForBreaking(pGearSlot.GearId, pGearSlot.Rarity);
            pGearSlot.CheckQuantity(GetUsageOfGear(pGearSlot.GearId, pGearSlot.Rarity));
            TransferElementsToOuputSlots();
            CheckBrekingPrice();
        }

        /// <summary>
        /// CALLED BY MaterialElementSlot WHEN BEING HOLD
        /// </summary>
        /// <param name="pElementSlot"></param>
        public void SelectElementToCraft(MaterialElementSlot pElementSlot)
        {
            // Ignored on the Break tab, because FindCraftSlot and the price check only make sense
            // for element slots.
            if (!InTabCraft) return;
            CraftBreakSlot slot = FindCraftSlot(pElementSlot);
            if (slot == null)
            {
                //no more free slot => do nothing
                return;
            }
            slot.AddMaterialForCrafting(pElementSlot.rarity);
            pElementSlot.CheckQuantity(GetUsageOfElement(pElementSlot.rarity));
            CheckCraftingPrice();

            // The chances are recomputed from the rarity totals of every filled slot after the new
            // unit is placed.
            Dictionary<int, int> inputRarityDictionary = GetInputRarityDictionary();

            float[] chances = BlacksmithData.GetCraftChances(inputRarityDictionary);
            if (chances != null)
            {
                mCraftingBar.SetActive(true);
                mCraftingBar.Refresh(chances);
            }
            else
            {
                mCraftingBar.SetActive(false);
            }
        }

        /// <summary>
        /// CALLED BY CraftBreakSlot WHEN BEING HOLD
        /// </summary>
        /// <param name="pWorkingSlot"></param>
        public void ReturnMaterial(CraftBreakSlot pWorkingSlot)
        {
            // A slot with rarity -1 holds nothing to return.
            if (pWorkingSlot.rarity == -1)
            {
                return;
            }

            List<RarityDefinition> rarities = GameData.rarities.GetRaritiesExceptMythical();
            // The rarity and gear id are read before pWorkingSlot.ReturnMaterial runs; the Break
            // branch uses them afterwards to find the matching gear row.
            int rarityId = pWorkingSlot.rarity;
            int gearId = pWorkingSlot.gearId;
            if (InTabCraft)
            {
                pWorkingSlot.ReturnMaterial();

                Dictionary<int, int> inputRarityDictionary = GetInputRarityDictionary();

                float[] chances = BlacksmithData.GetCraftChances(inputRarityDictionary);
                if (chances != null)
                {
                    mCraftingBar.SetActive(true);
                    mCraftingBar.Refresh(chances);
                }
                else
                {
                    mCraftingBar.SetActive(false);
                }

                // Every element slot is rechecked, since any of them may have lost usage when the
                // slot was emptied.
                foreach (MaterialElementSlot item in mInputElementSlots)
                {
                    item.CheckQuantity(GetUsageOfElement(item.rarity));
                }
                CheckCraftingPrice();
            }
            else
            {
                pWorkingSlot.ReturnMaterial();
                // Only rows the scroll view currently holds are searched. The first row with copy
                // data whose gear id and rarity match is refreshed, and the search stops there.
                List<MaterialGearSlot> gearSlots = mLeftScrollView.GetListItem().ConvertAll(i => (MaterialGearSlot)i);
                foreach (MaterialGearSlot item in gearSlots)
                {
                    if (item.CopyData != null)
                    {
                        if (item.GearId == gearId && item.Rarity == rarityId)
                        {
                            item.UpdateContent();
                            item.CheckQuantity(GetUsageOfGear(item.GearId, item.Rarity));
                            break;
                        }
                    }
                }
                TransferElementsToOuputSlots();
                CheckBrekingPrice();
            }

        }

        /// <summary>
        /// Capacity counts units, not slots. For example, a break limit of 8 with slots holding 3
        /// and 2 units leaves 3.
        /// </summary>
        public int GetTotalFreeCapacity()
        {
            if (mCurrentTab == BlacksmithTab.Craft)
            {
                //Crafting
                return BlacksmithData.GetCraftSlot() - GetTotalUsage();
            }
            else
            {
                //Breaking
                return BlacksmithData.GetBreakSlot() - GetTotalUsage();
            }
        }

        /// <summary>
        /// number of physic slot available to store, can be different tu "total capacit" because of merge method
        /// </summary>
        public int GetTotalFreePhysicSlot()
        {
            // Counts active slots whose rarity is -1. A slot holding several units counts once as
            // used, so with 8 active slots and one slot holding 3 units this gives 7 while
            // GetTotalFreeCapacity gives 5.
            int count = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                if (item.rarity == -1 && item.gameObject.activeSelf)
                {
                    count++;
                }
            }//end for
            return count;
        }

        /// <summary>
        /// Returns the index of the copy with this gear id and rarity, or -1 without scrolling when
        /// none matches.
        /// </summary>
        public int FocusToMaterialGearSlot(int pGearId, int pRarity)
        {
            //find equipment
            int find = FindCopyEquipment(pGearId, pRarity);
            if (find != -1)
            {
                mLeftScrollView.MoveToTargetIndex(find);
            }
            return find;
        }

        /// <summary>
        /// Finds only rows the scroll view has created; any other index gives null.
        /// </summary>
        public MaterialGearSlot GetMaterialGearSlot(int pIndex)
        {
            List<MaterialGearSlot> gearSlots = mLeftScrollView.GetListItem().ConvertAll(i => (MaterialGearSlot)i);
            foreach (MaterialGearSlot item in gearSlots)
            {
                if (item.GetIndex() == pIndex)
                {
                    return item;
                }
            }
            return null;
        }

        public List<MaterialElementSlot> GetMaterialElementSlots()
        {
            return mInputElementSlots;
        }
        #endregion

        #region CRAFT
        /// <summary>
        /// BlacksmithData.CanCraft decides from the rarity-to-quantity totals of the working slots.
        /// </summary>
        public bool HasEnoughElementsForCrafting()
        {
            Dictionary<int, int> dic = GetInputRarityDictionary();
            return BlacksmithData.CanCraft(dic);
        }

        /// <summary>
        /// Sums quantities like GetTotalUsage; true while that usage is below the craft limit.
        /// </summary>
        public bool HasFreeCraftSlot()
        {
            int usage = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                usage += item.quantity;
            }
            return usage < BlacksmithData.GetCraftSlot();
        }

        /// <summary>
        /// Same check as HasFreeCraftSlot, against the break limit.
        /// </summary>
        public bool HasFreeBreakSlot()
        {
            int usage = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                usage += item.quantity;
            }
            return usage < BlacksmithData.GetBreakSlot();
        }
        #endregion

        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Works only while total usage is below the break limit. The first slot with gearId -1
        /// wins. Otherwise, among slots holding the same gear and rarity, the one with the smallest
        /// quantity is picked; strict &lt; keeps the first on ties. For example, quantities 2 and 1
        /// for matching slots give the slot with 1. Returns null when the limit is reached or
        /// nothing matches.
        /// </summary>
        CraftBreakSlot FindBreakSlot(MaterialGearSlot pGear)
        {
            int usage = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                usage += item.quantity;
            }
            if (usage < BlacksmithData.GetBreakSlot())
            {
                //find free slot first
                foreach (CraftBreakSlot item in mWorkingSlots)
                {
                    if (item.gearId == -1)
                    {
                        return item;
                    }
                }
                //find available slot later
                CraftBreakSlot merge = null;
                foreach (CraftBreakSlot item in mWorkingSlots)
                {
                    if (item.rarity == pGear.Rarity && item.gearId == pGear.GearId)
                    {
                        if (merge == null ||
                            item.quantity < merge.quantity)
                        {
                            merge = item;
                        }
                    }
                }
                return merge;
            }
            return null;
        }

        /// <summary>
        /// Same search as FindBreakSlot, but free means rarity -1 and merging matches on rarity
        /// alone, since craft slots hold element rarities rather than gear.
        /// </summary>
        CraftBreakSlot FindCraftSlot(MaterialElementSlot pElement)
        {
            int usage = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                usage += item.quantity;
            }
            if (usage < BlacksmithData.GetCraftSlot())
            {
                //find free slot first
                foreach (CraftBreakSlot item in mWorkingSlots)
                {
                    if (item.rarity == -1)
                    {
                        return item;
                    }
                }
                //find available slot later
                CraftBreakSlot merge = null;
                foreach (CraftBreakSlot item in mWorkingSlots)
                {
                    if (item.rarity == pElement.rarity)
                    {
                        if (merge == null ||
                            item.quantity < merge.quantity)
                        {
                            merge = item;
                        }
                    }
                }
                return merge;
            }
            return null;
        }

        /// <summary>
        /// Units of one gear at one rarity across all working slots, used to update that gear row's
        /// remaining count.
        /// </summary>
        int GetUsageOfGear(int pGearId, int pGearRarity)
        {
            int result = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                if (item.gearId == pGearId && item.rarity == pGearRarity)
                {
                    result += item.quantity;
                }
            }
            return result;
        }

        /// <summary>
        /// Matches on rarity only, so on the Craft tab this is the number of units of that element
        /// rarity placed.
        /// </summary>
        int GetUsageOfElement(int pRarity)
        {
            int result = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                if (item.rarity == pRarity)
                {
                    result += item.quantity;
                }
            }
            return result;
        }

        int GetTotalUsage()
        {
            int usage = 0;
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                usage += item.quantity;
            }
            return usage;
        }

        /// <summary>
        /// Totals quantities per rarity and skips slots with quantity 0. Gear id is ignored, so on
        /// Break different gears of one rarity merge. For example, (rarity 2, q2), (rarity 2, q1)
        /// and (rarity 3, q1) give {2:3, 3:1}.
        /// </summary>
        Dictionary<int, int> GetInputRarityDictionary()
        {
            Dictionary<int, int> rarityDic = new Dictionary<int, int>();
            foreach (CraftBreakSlot item in mWorkingSlots)
            {
                if (item.quantity == 0) continue;
                if (rarityDic.ContainsKey(item.rarity))
                {
                    rarityDic[item.rarity] += item.quantity;
                }
                else
                {
                    rarityDic.Add(item.rarity, item.quantity);
                }
            }
            return rarityDic;
        }

        /// <summary>
        /// Totals output-slot quantities per rarity; unlike the input version it includes slots
        /// whose quantity is 0.
        /// </summary>
        Dictionary<int, int> GetOutputRarityDictionary()
        {
            Dictionary<int, int> rarityDic = new Dictionary<int, int>();
            foreach (ProductElementSlot item in mOutputElementSlots)
            {
                if (rarityDic.ContainsKey(item.rarity))
                {
                    rarityDic[item.rarity] += item.quantity;
                }
                else
                {
                    rarityDic.Add(item.rarity, item.quantity);
                }
            }
            return rarityDic;
        }

        /// <summary>
        /// Returns early when pTab is already current, unless pFirstRefresh is set. Otherwise it
        /// hides all four content objects, shows the pair for the tab and rebuilds it. The title
        /// shows the blacksmith rank, or Locked when rank is 0 or below.
        /// </summary>
        void SwitchTab(BlacksmithTab pTab, bool pFirstRefresh = false)
        {
            if (mCurrentTab == pTab && !pFirstRefresh) return;
            mCurrentTab = pTab;

            mBreakInputContent.SetActive(false);
            mBreakOutputContent.SetActive(false);
            mCraftInputContent.SetActive(false);
            mCraftOutputContent.SetActive(false);
            switch (mCurrentTab)
            {
                case BlacksmithTab.Craft:
                    mCraftInputContent.SetActive(true);
                    mCraftOutputContent.SetActive(true);
                    RefreshCraft();
                    break;
                case BlacksmithTab.Break:
                    mBreakInputContent.SetActive(true);
                    mBreakOutputContent.SetActive(true);
                    RefreshBreak();
                    break;
                default:
                    break;
            }//end switch

            BuildingBlacksmithData blacksmithData = GameData.buildingGroup.blacksmithData;
            if (blacksmithData.rank > 0)
            {
                mTxtPanelTitle.text = string.Format("{0} (Lv.{1})", Localization.Get((int)Constants.LocalizeVariables.Blacksmith), blacksmithData.rank).ToUpper();
            }
            else
            {
                mTxtPanelTitle.text = string.Format("{0} (Locked)", Localization.Get((int)Constants.LocalizeVariables.Blacksmith)).ToUpper();
            }
        }

        void RefreshBreak()
        {
            // Added here and removed in OnDisable; mRegisterEvent stops a second refresh from
            // adding them again.
            if (!mRegisterEvent)
            {
                RGame.addListener<EquipmentArchivedEvent>(OnEquipmentArchived);
                RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);

                mRegisterEvent = true;
            }

            List<RarityDefinition> rarities = GameData.rarities.GetRaritiesExceptMythical();
            mEquipmentCopies = new List<EquipmentRarityCopy>();
            // The copies are read fresh each time, so rows reflect gear archived or broken since
            // the last refresh.
            mEquipmentCopies = GameData.equipmentGroup.GetAllEquipmentsCopies();
            if (mEquipmentCopies.Count > 0)
            {
                mLeftScrollView.SetActive(true);
                mLeftScrollView.Initialize(mEquipmentCopies.Count);
            }
            else
            {
                mLeftScrollView.SetActive(false);
            }

            int slot = BlacksmithData.GetBreakSlot();
            for (int i = 0; i < mWorkingSlots.Count; i++)
            {
                if (i < slot)
                {
                    // Each active slot receives the limit divided by 4, rounded up; a limit of 8
                    // gives 2 and a limit of 9 gives 3.
                    mWorkingSlots[i].Init(true, slot % 4 == 0 ? (slot / 4) : (slot / 4) + 1);
                }
                else
                {
                    mWorkingSlots[i].Init(false, 0);
                }
            }
            // When there are no copies the scroll view is inactive and this is skipped; otherwise
            // only active rows are updated.
            if (mLeftScrollView.isActiveAndEnabled)
            {
                List<MaterialGearSlot> gearSlots = mLeftScrollView.GetListItem().ConvertAll(i => (MaterialGearSlot)i);
                foreach (MaterialGearSlot item in gearSlots)
                {
                    if (item.isActiveAndEnabled)
                    {
                        item.UpdateContent();
                    }
                }
            }

            for (int i = 0; i < mOutputElementSlots.Count; i++)
            {
                mOutputElementSlots[i].Init();
            }
            // The break button starts at 0 and disabled until CheckBrekingPrice runs after a gear
            // is placed.
            mBtnBreak.txtPrice.text = "0";
            mBtnBreak.enabledExt = false;
            // mTxtMessage sits inside a parent box, and the box is what gets hidden or shown.
            mTxtMessage.transform.parent.SetActive(false);
        }

        void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            // Both prices are paid in diamonds through canPayCrystal, so only diamond changes can
            // change whether a button is enabled.
            if (e.currencyId == (int)Constants.CurrencyType.Diamond)
            {
                if (InTabCraft)
                {
                    CheckCraftingPrice();
                }
                else
                {
                    CheckBrekingPrice();
                }
            }
        }

        /// <summary>
        /// Rebuilds the Craft tab. Each element slot receives its rarity id, the rarity's
        /// elementValue and the stored quantity from BlacksmithData; then the working slots are
        /// re-initialised for the craft limit, and the price and message are reset.
        /// </summary>
        void RefreshCraft()
        {
            mCraftingBar.SetActive(false);
            List<RarityDefinition> rarities = GameData.rarities.GetRaritiesExceptMythical();
            mInputElementSlots.Free();

            for (int i = 0; i < rarities.Count; i++)
            {
                if (rarities[i].id == 0) continue;//except normal
                MaterialElementSlot slot = mInputElementSlots.Obtain(mElementsGrid.transform);
                int value = rarities[i].elementValue;
                slot.Init(rarities[i].id, value, BlacksmithData.GetElementQuantity(rarities[i].id));
                slot.SetActive(true);
            }

            int totalSlot = BlacksmithData.GetCraftSlot();
            for (int i = 0; i < mWorkingSlots.Count; i++)
            {
                if (i < totalSlot)
                {
                    // Same sizing rule as in RefreshBreak, based on the craft limit instead.
                    mWorkingSlots[i].Init(true, totalSlot % 4 == 0 ? (totalSlot / 4) : (totalSlot / 4) + 1);
                }
                else
                {
                    mWorkingSlots[i].Init(false, 0);
                }
            }
            mCraftingBar.Refresh(null);

            mBtnCraft.txtPrice.text = "0";
            mBtnCraft.enabledExt = false;
            mTxtMessage.transform.parent.SetActive(false);
        }

        /// <summary>
        /// Craft receives the per-rarity totals of the working slots. A null result leaves the
        /// panel unchanged. On success the tab is rebuilt before the popup is shown, and
        /// EquipmentCraftedEvent is raised with the same result.
        /// </summary>
        void OnBtnCraft_Pressed()
        {
            BuildingBlacksmithData.CraftResult crafted = BlacksmithData.Craft(GetInputRarityDictionary());
            if (crafted != null)
            {
                RefreshCraft();
                if (mCraftResultPopup == null)
                {
                    // The popup is parented to this panel. Its parameterless Init runs only at
                    // creation, while Init(crafted) refills it on every craft.
                    mCraftResultPopup = Instantiate(mCraftedPopupPrefab, transform);
                    mCraftResultPopup.Init();
                }
                mCraftResultPopup.Init(crafted);
                PushPanel(mCraftResultPopup);
                RGame.raiseEvent(new EquipmentCraftedEvent(crafted));
            }
            else
            {
                Debug.Log("No Crafted Gear!");
            }
        }

        void OnBtnBreack_Pressed()
        {
            // Three parallel lists with one entry per non-empty slot, so index i in each describes
            // the same slot. The same lists go to Break and to EquipmentBrokenEvent; when Break
            // returns false nothing is refreshed or raised.
            List<int> gearIds = new List<int>();
            List<int> gearRaritys = new List<int>();
            List<int> quantitys = new List<int>();
            foreach (CraftBreakSlot c in mWorkingSlots)
            {
                if (c.quantity > 0)
                {
                    gearIds.Add(c.gearId);
                    gearRaritys.Add(c.rarity);
                    quantitys.Add(c.quantity);
                }
            }
            if (BlacksmithData.Break(gearIds, gearRaritys, quantitys))
            {
                RefreshBreak();
                RGame.raiseEvent(new EquipmentBrokenEvent(gearIds, gearRaritys, quantitys));
            }
        }

        void OnTabBreak_Changed(bool pValue)
        {
            // Tab toggles report both on and off; only the on value switches, so the tab being
            // turned off does not trigger a second switch.
            if (pValue)
            {
                SwitchTab(BlacksmithTab.Break);
            }
        }

        void OnTabCraft_Changed(bool pValue)
        {
            if (pValue)
            {
                SwitchTab(BlacksmithTab.Craft);
            }
        }

        /// <summary>
        /// Clears every output slot, then writes each rarity total into the next slot in dictionary
        /// order; totals past the number of output slots are not shown. With nothing placed, the
        /// break button is disabled and no slot is filled.
        /// </summary>
        void TransferElementsToOuputSlots()
        {
            if (InTabCraft) return;
            Dictionary<int, int> dicElements = GetInputRarityDictionary();

            foreach (ProductElementSlot p in mOutputElementSlots)
            {
                p.Init();
            }
            if (dicElements.Count == 0)
            {
                mBtnBreak.enabledExt = false;
                return;
            }
            int index = 0;
            foreach (KeyValuePair<int, int> element in dicElements)
            {
                if (index < mOutputElementSlots.Count)
                {
                    mOutputElementSlots[index].SetRarity(element.Key);
                    mOutputElementSlots[index].SetQuantity(element.Value);
                }
                index++;
            }
            // List.Sort uses the slots' default comparison, and SetSiblingIndex then makes the
            // on-screen order match the sorted list.
            mOutputElementSlots.Sort();
            for (int i = 0; i < mOutputElementSlots.Count; i++)
            {
                mOutputElementSlots[i].transform.SetSiblingIndex(i);
            }
        }

        void CheckBrekingPrice()
        {
            List<int> rarityIds = new List<int>();
            List<int> quantities = new List<int>();
            foreach (CraftBreakSlot c in mWorkingSlots)
            {
                if (c.quantity > 0)
                {
                    rarityIds.Add(c.rarity);
                    quantities.Add(c.quantity);
                }
            }

            // The cost is computed from the per-slot rarity and quantity lists. The button is
            // enabled only when at least one slot holds units and canPayCrystal accepts the cost.
            mBreakCost = BlacksmithData.GetBreakCost(rarityIds, quantities);
            mBtnBreak.txtPrice.text = mBreakCost.ToString();

            if (quantities.Count > 0)
            {
                mBtnBreak.enabledExt = GameData.currencyGroup.canPayCrystal(mBreakCost);
            }
            else
            {
                mBtnBreak.enabledExt = false;
            }
        }

        void CheckCraftingPrice()
        {
            // Three outcomes: with no input, the hint is hidden and the button is disabled at 0;
            // with input that CanCraft rejects, the matching hint is shown and the button is
            // disabled at 0; otherwise the cost is shown and the button is enabled when it is
            // affordable.
            Dictionary<int, int> dic = GetInputRarityDictionary();
            if (dic.Count <= 0)
            {
                mTxtMessage.transform.parent.SetActive(false);
                mBtnCraft.enabledExt = false;
                mBtnCraft.txtPrice.text = "0";
            }
            else
            {
                if (!BlacksmithData.CanCraft(dic))
                {
                    mBtnCraft.enabledExt = false;
                    mBtnCraft.txtPrice.text = "0";
                    mTxtMessage.transform.parent.SetActive(true);
                    mTxtMessage.text = Localization.Get((int)Constants.LocalizeVariables.MatchMaterialForCraftingHint);
                }
                else
                {
                    mTxtMessage.transform.parent.SetActive(false);
                    mCraftCost = BlacksmithData.GetCraftCost(dic);
                    mBtnCraft.txtPrice.text = mCraftCost.ToString();
                    mBtnCraft.enabledExt = GameData.currencyGroup.canPayCrystal(mCraftCost);
                }

            }
        }

        /// <summary>
        /// Keeps the black layer directly under the top pushed panel; for example, a top panel at
        /// sibling index 5 puts the layer at 4. The layer is hidden when no panel is on top, and
        /// clicking it calls BtnBack_Pressed.
        /// </summary>
        protected override void OnAnyChildShow()
        {
            if (topPanel != null)
            {
                mBtnBlackLayer.transform.SetSiblingIndex(topPanel.transform.GetSiblingIndex() - 1);
            }
            mBtnBlackLayer.SetActive(topPanel != null);
        }

        /// <summary>
        /// Same placement as OnAnyChildShow, so hiding a child moves the layer under the new top
        /// panel or hides it.
        /// </summary>
        protected override void OnAnyChildHide()
        {
            if (topPanel != null)
            {
                mBtnBlackLayer.transform.SetSiblingIndex(topPanel.transform.GetSiblingIndex() - 1);
            }
            mBtnBlackLayer.SetActive(topPanel != null);
        }

        /// <summary>
        /// Rebuilds the Break content from fresh copies, whichever tab is current.
        /// </summary>
        void OnEquipmentArchived(EquipmentArchivedEvent e)
        {
            RefreshBreak();
        }

        #region UTILITIES
        int FindCopyEquipment(int pId, int pRarity)
        {
            // Returns the first copy with this gear id and rarity, or -1 when none matches.
            int result = -1;
            for (int i = 0; i < mEquipmentCopies.Count; i++)
            {
                if (mEquipmentCopies[i].gearId == pId && mEquipmentCopies[i].rarity == pRarity)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
        #endregion
        #endregion
    }//end class
}//end namespace
