/*
 * Shows a chest before it is opened. Init stores the ChestData, builds the possible-reward lines
 * and sets the name, stock label and open button. Start and OnEnable put the chest model in its
 * standing pose once data exists, and OnEnable and OnDisable add and remove the button listener as
 * a pair. A successful press claims the chest, refreshes these labels and passes the rewards and
 * chest type to the shop panel's ChestOpenPopup.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ChestInfoPopup : BraleVexBasePanel
    {
        [SerializeField] private ChestAnimationUI mChestAnim;
        [SerializeField] private TextMeshProUGUI mTxtName;
        [SerializeField] private BuyButtonTMP mBtnOpen;
        [SerializeField] private TextMeshProUGUI mTxtStockNumber;


        [SerializeField] private List<ChestRewardLine> mChestRewardLines;
        [SerializeField] private VerticalLayoutGroup mLayoutGrid;
        /// <summary>
        /// Holds one summary row built in ShowRewardLines. An id of -1 marks a row merged from
        /// several rewards of one type, which ChestRewardLine shows with its RANDOM text keys.
        /// </summary>
        public class RewardDescription
        {
            public int type;
            public int id;
            public int min;
            public int max;
        }
        ChestData mData;
        public void Init(ChestData pChestData)
        {
            mData = pChestData;
            ShowRewardLines();
            Refresh();
        }

        // Start is called before the first frame update
        void Start()
        {
            if (mData != null)
                RefreshAnimation();
        }

        private void OnEnable()
        {
            mBtnOpen.onClick.AddListener(OnBtnOpen_Pressed);
            if (mData != null)
                RefreshAnimation();
        }

        private void RefreshAnimation()
        {
            mChestAnim.SetType(mData.baseData.type);
            mChestAnim.Stand();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            mBtnOpen.onClick.RemoveListener(OnBtnOpen_Pressed);
        }

        /// <summary>
        /// Finds the smallest element with a linear scan. The array must hold at least one element,
        /// because an empty one throws at array[0].
        /// </summary>
        int GetLowest(int[] array)
        {
            int result = array[0];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] < result)
                    result = array[i];
            }
            return result;
        }

        int GetHighest(int[] array)
        {
            int result = array[0];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] > result)
                    result = array[i];
            }
            return result;
        }

        private void ShowRewardLines()
        {
            var rewardList = new List<RewardDescription>();
            foreach (var item in mData.baseData.rewards)
            {
                var type = item.rewardType;
                // The bounds are the extreme configured amounts scaled by chance: amountsMax {3,
                // 5} with chance 2 gives max 10. Only the first reward id is kept.
                var max = GetHighest(item.amountsMax) * item.chance;
                var min = GetLowest(item.amountsMin) * item.chance;
                var re = new RewardDescription
                {
                    id = item.rewardIds[0],
                    min = min,
                    max = max,
                    type = type
                };
                rewardList.Add(re);
            }
            // Walks backwards and folds each type 5 or 12 row into the nearest earlier row of the
            // same type, adding the bounds and setting that row's id to -1. Removing at index i
            // leaves the lower indices intact, so the walk stays valid. Chains collapse into the
            // first such row: three type-5 rows with min 1, 2 and 3 become one row with min 6.
            for (int i = rewardList.Count - 1; i >= 1; i--)
            {
                var item = rewardList[i];
                if (item.type == 5 || item.type == 12)
                {
                    for (int j = i - 1; j >= 0; j--)
                    {
                        var subItem = rewardList[j];
                        if (subItem.type == item.type)
                        {
                            subItem.id = -1;
                            subItem.min += item.min;
                            subItem.max += item.max;
                            rewardList.Remove(item);
                            break;
                        }
                    }
                }
            }

            mChestRewardLines.Free();
            int count = 0;
            foreach (var item in rewardList)
            {
                var line = mChestRewardLines.Obtain(mChestRewardLines[0].transform.parent);
                line.Init(item.type, item.id, item.min, item.max);
                line.SetActive(true);
                count++;
            }

            // Pads with blank rows up to four, so count is at least 4 afterwards and the next
            // block always runs.
            for (; count < 4; count++)
            {
                var line = mChestRewardLines.Obtain(mChestRewardLines[0].transform.parent);
                line.Init();
                line.SetActive(true);
            }

            if (count >= 4)
            {
                // Turns the layout group off, then back on through the WaitUtil.Start callback
                // with 0.03, so the newly activated rows are laid out again.
                mLayoutGrid.enabled = false;

                WaitUtil.Start(0.03f, s => mLayoutGrid.enabled = true);
            }
        }

        private void Refresh()
        {
            
            mTxtName.text = mData.GetName().ToUpper();
            
            // While a free open is available, the shown stock is one more than stockNumber, so a
            // stock of 2 reads x3. Otherwise a stock of zero or less shows no text.
            if (!mData.IsFreeNow())
                mTxtStockNumber.text = mData.stockNumber <= 0 ? "" : "x" + mData.stockNumber;
            else
                mTxtStockNumber.text = "x" + (mData.stockNumber+1);

            // With stock or a free open, the button shows localized text 180 and no currency icon.
            // Otherwise it shows the price and currency icon and is visible only if canBuy is set.
            // CanBuyOrUse alone decides whether it can be pressed.
            if (mData.stockNumber > 0 || mData.IsFreeNow())
            {
                mBtnOpen.SetActive(true);
                mBtnOpen.txtPrice.text = Localization.Get(180).ToUpper();
                mBtnOpen.ActiveIcon(false);
            }
            else
            {
                mBtnOpen.SetActive(mData.baseData.canBuy);
                mBtnOpen.txtPrice.text = mData.baseData.defaultPrice.ToString();
                mBtnOpen.ActiveIcon(true);                
                mBtnOpen.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(mData.baseData.currencyId);
            }
            mBtnOpen.enabledExt = mData.CanBuyOrUse();
        }

        void OnBtnOpen_Pressed()
        {
            var rewards = mData.Claim();
            if (rewards != null)
            {
                Refresh();
                MainPanel.instance.ShopPanel.ShowChestOpenPopup(rewards, mData.baseData.type);
            }
        }
    }
}
