/*
 * Lists the skins of the leader selected in MainPanel's LeaderPanel as pooled rows in a scroll
 * view, and shows an info board for the skin tapped. Refresh fills the rows, and each slot's
 * callback passes its skin and slot RectTransform to ShowSkinInfo, which keeps the slot in
 * mRectBtnSkin. While the board is open, Update re-places it under that slot's row each frame. The
 * equip button equips an unlocked skin, opens a shop for a bundle-bound skin, or buys and equips a
 * currency skin. mSelectedSkin is shared by ShowSkinInfo and the button handler and is cleared on
 * disable.
 */
using ralderix;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class LeaderPanelSkin : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect mScrollView;
        [SerializeField]
        private SkinsRow mSkinsRowPrefab;
        [Separator("Info board")]
        [SerializeField]
        private RectTransform mRectInfoBoard = null;
        [SerializeField]
        private RectTransform mRectInfoBoardContent = null;
        [SerializeField]
        private RectTransform mRectInfoBoardTemp = null;
        [SerializeField]
        private RectTransform mIndicator = null;
        [SerializeField]
        private TMPro.TextMeshProUGUI mTxtSkinName;
        [SerializeField]
        private TMPro.TextMeshProUGUI mTxtSkinRarity;
        [SerializeField]
        private BuyButtonTMP mBtnEquip;
        [SerializeField]
        private TMPro.TextMeshProUGUI mTxtDescription;
        [Separator("Cheats")]
        [SerializeField]
        private Button mBtnUnlockSkins;
        /// <summary>
        /// Created lazily by the first Refresh from the row prefab, parented to the scroll content;
        /// RefreshSkinButtons iterates it, so Refresh has to have run first.
        /// </summary>
        private CustomPool<SkinsRow> mSkinRowsPool;
        private SkinData mSelectedSkin;
        /// <summary>
        /// Slot of the skin now shown; RefreshInfoBoardPosition places the board placeholder and
        /// the indicator from it.
        /// </summary>
        private RectTransform mRectBtnSkin;
        private void OnDisable()
        {
            // With the selection cleared, the next tap on any skin opens the board instead of
            // toggling it shut.
            mSelectedSkin = null;
        }

        private void OnEnable()
        {
            mBtnUnlockSkins.SetActive(DevSetting.CheatLeader);
        }

        private void Start()
        {
            // Moves the placeholder into the scroll view; RefreshInfoBoardPosition later
            // re-parents it into the row list next to the tapped slot's row.
            mRectInfoBoardTemp.transform.SetParent(mScrollView.transform);
            mBtnEquip.onClick.AddListener(OnBtnEquip_Pressed);
        }

        private void Update()
        {
            // Only while both board and placeholder are shown, the board is moved onto the
            // placeholder every frame, so it follows the list's layout.
            if (mRectInfoBoard.IsActive() && mRectInfoBoardTemp.IsActive())
            {
                RefreshInfoBoardPosition();
            }
        }

        public void Refresh()
        {
            // Board, content and placeholder are hidden before the rows are rebuilt, so no board
            // stays attached to a slot from the previous rows.
            mRectInfoBoardTemp.SetActive(false);
            mRectInfoBoardContent.SetActive(false);
            mRectInfoBoard.SetActive(false);


            if (mSkinRowsPool == null)
            {
                mSkinRowsPool = new CustomPool<SkinsRow>(mSkinsRowPrefab, 1, mScrollView.content);
            }
            mSkinRowsPool.ReleaseAll();

            foreach (SkinsRow i in mSkinRowsPool.activeList)
            {
                i.Free();
            }

            LeaderData leaderData = MainPanel.instance.LeaderPanel.selectedLeader;
            if (leaderData == null)
            {
                return;
            }

            SkeletonDataAsset skeletonData = GeneralSetting.instance.GetLeaderAnimationAsset(leaderData.getId());

            List<SkinData> skins = leaderData.GetSkins();
            if (skins == null)
            {
                return;
            }

            Spine.SkeletonData sd = skeletonData.GetSkeletonData(true);
            // A skin whose id is missing from the leader's Spine skeleton data is skipped; with no
            // skeleton data at all, every skin is skipped.
            foreach (SkinData skin in skins)
            {
                if (sd == null || !sd.ContainSkin(skin.baseData.skinId))
                {
                    continue;
                }

                bool isAdded = false;


                // Each skin goes into the first active row with a free slot, so rows fill in
                // order; if a row held three slots, five skins would give one full row and a
                // second holding two.
                foreach (SkinsRow i in mSkinRowsPool.activeList)
                {
                    if (i.HasFreeSpace())
                    {
                        // The free slot is read before Add fills it, and the callback captures
                        // that slot together with this iteration's skin, so a tap hands both to
                        // ShowSkinInfo.
                        RectTransform freeRectSlot = i.GetRectFreeSlot();
                        i.Add(skin, () =>
                        {
                            ShowSkinInfo(skin, freeRectSlot);
                        });
                        isAdded = true;
                        break;
                    }
                }

                if (!isAdded)
                {
                    // No row had room: a new row is spawned and freed, so whatever a pooled row
                    // held before is cleared, and then the skin is added.
                    SkinsRow row = mSkinRowsPool.Spawn();
                    row.Free();
                    RectTransform freeSpace = row.GetRectFreeSlot();
                    row.Add(skin, () =>
                    {
                        ShowSkinInfo(skin, freeSpace);
                    });
                }
            }
        }

        public void RefreshSkinButtons()
        {
            // Redraws each active row's buttons without rebuilding the rows or changing the
            // selection.
            foreach (SkinsRow i in mSkinRowsPool.activeList)
            {
                i.Refresh();
            }
        }

        public void ShowSkinInfo(SkinData pSkinData, RectTransform pRectBtnSkin)
        {
            // Tapping the skin that is already shown closes the board and clears the selection.
            if (mSelectedSkin == pSkinData)
            {
                mSelectedSkin = null;
                mRectInfoBoard.SetActive(false);
                mRectInfoBoardTemp.SetActive(false);
                return;
            }

            mRectInfoBoard.SetActive(true);
            mRectInfoBoardTemp.SetActive(true);

            // The content is switched on 0.03 seconds after the board and placeholder, through
            // WaitUtil, rather than in the same call.
            WaitUtil.Start(0.03f, (float a) =>
            {
                mRectInfoBoardContent.SetActive(true);
            });

            mSelectedSkin = pSkinData;
            mRectBtnSkin = pRectBtnSkin;

            // A locked skin gets " (LOCKED)" appended to its upper-cased name.
            mTxtSkinName.text = pSkinData.baseData.name.ToUpper() + (pSkinData.Unlocked ? "" : " (LOCKED)");
            mTxtDescription.text = pSkinData.baseData.description;
            mTxtSkinRarity.text = GeneralSetting.instance.GetRarityName(pSkinData.baseData.rarity, true).ToUpper();

            // The button starts as "EQUIP" with no currency icon, and the branches below override
            // the label, icon and enabled state.
            mBtnEquip.imgCurrencyIcon.SetActive(false);
            mBtnEquip.txtPrice.text = "EQUIP";

            if (mSelectedSkin.Unlocked)
            {
                // An unlocked skin can be equipped only while it is not already the equipped one.
                mBtnEquip.enabledExt = !mSelectedSkin.Equiped;
            }
            else
            {
                if (mSelectedSkin.baseData.UnlockCondition == UnlockConditionType.CURRENCY)
                {
                    // A currency skin tied to a bundle reads "SHOP" and stays enabled. Any other
                    // currency skin shows its price and currency icon and is enabled only if
                    // CanPay is true.
                    if(mSelectedSkin.IsBondWithBundle())
                    {                    
                            mBtnEquip.txtPrice.text = "SHOP";
                            mBtnEquip.enabledExt = true;
                    }
                    else
                    {
                        mBtnEquip.imgCurrencyIcon.SetActive(true);
                        mBtnEquip.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(mSelectedSkin.GetCostCurrency());
                        mBtnEquip.txtPrice.text = mSelectedSkin.GetCost().ToString();
                        mBtnEquip.enabledExt = mSelectedSkin.CanPay();
                    }
                }
                else
                {
                    // A locked skin with any other unlock condition gets a disabled button.
                    mBtnEquip.enabledExt = false;
                }
            }

            // Aligns the indicator's x with the tapped slot and keeps its y and z.
            Vector3 indicatorPos = mIndicator.position;
            indicatorPos.x = mRectBtnSkin.position.x;
            mIndicator.position = indicatorPos;

            RefreshInfoBoardPosition();
        }

        private void RefreshInfoBoardPosition()
        {
            // The placeholder goes into the container of the slot's parent, right after that
            // parent; a parent at sibling index 2 puts the placeholder at index 3, which pushes
            // later siblings down.
            int sibling = mRectBtnSkin.parent.GetSiblingIndex();
            mRectInfoBoardTemp.transform.SetParent(mRectBtnSkin.parent.parent);

            mRectInfoBoardTemp.transform.SetSiblingIndex(sibling + 1);

            // The placeholder takes the board's height so it reserves that much space in the list,
            // and the board is then moved onto the placeholder's position.
            Vector2 d = mRectInfoBoardTemp.sizeDelta;
            d.y = mRectInfoBoard.sizeDelta.y;
            mRectInfoBoardTemp.sizeDelta = d;

            mRectInfoBoard.transform.position = mRectInfoBoardTemp.transform.position;

            Vector3 indicatorPos = mIndicator.position;
            indicatorPos.x = mRectBtnSkin.position.x;
            mIndicator.position = indicatorPos;
        }

        private void OnBtnEquip_Pressed()
        {
            if(mSelectedSkin.Unlocked)
            {
                // Once EquipSkin has run, the button is disabled if the skin now reports itself
                // equipped.
                MainPanel.instance.LeaderPanel.EquipSkin(mSelectedSkin, false);
                mBtnEquip.enabledExt = !mSelectedSkin.Equiped;
            }
            else
            {
                // A bundle-bound skin opens the event market's special tab when its bundle is
                // available for an event, and the shop's bundle tab otherwise.
                if(mSelectedSkin.IsBondWithBundle())
                {
                    BundleData bundle = mSelectedSkin.GetBondBundle();
                    if(bundle.baseData.AvailableForEvent())
                    {
                        MainPanel.instance.ShowEventMarketPanel(EventMarketPanel.ShopTab.Special);
                    }
                    else
                    {
                        MainPanel.instance.ShowShopPanel(ShopPanel.ShopTab.Bundle);
                    }
                }
                else
                {
                    // When Buy returns false, nothing in the panel changes; on success the skin is
                    // equipped straight away and the label goes back to "EQUIP".
                    if (mSelectedSkin.Buy())
                    {
                        MainPanel.instance.LeaderPanel.EquipSkin(mSelectedSkin, true);
                        mBtnEquip.enabledExt = !mSelectedSkin.Equiped;
                        mBtnEquip.txtPrice.text = "EQUIP";
                    }
                }
            }
        }
    }
}
