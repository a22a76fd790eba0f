/*
 * Extends the building view with collectable mines, one for each entry of
 * BuildingMineData.MINE_TYPES. Each mine has a button, progress bar, currency icon, amount text
 * and bar animator. Init casts the data to BuildingMineData. Refresh recomputes per-second rates
 * and shows bars only for unlocked miners, while UpdateStatus repeats the bar, amount and button
 * update for unlocked miners. A coroutine started on each enable floats a "+rate" number every
 * second over unlocked miners that are still filling. Tapping a full miner, or calling CollectAll,
 * collects through the data, drains the bar to empty and plays the currency FX.
 */
using System.Collections;
using Utilities.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Inspector;
using System.Collections.Generic;
using System;
using ralderix;

namespace BraleVex.UI
{
    public class MineView : BuildingView
    {
        /// <summary>
        /// All arrays below are indexed in MINE_TYPES order and need at least that many entries.
        /// </summary>
        [Separator("Mine View")]
        [SerializeField] Button[] mBtnMiners;
        /// <summary>
        /// Frame of each bar. Its width is the full-progress width, and it is shown or hidden
        /// together with its parent.
        /// </summary>
        [SerializeField] RectTransform[] mRectMinersProcessBars;
        /// <summary>
        /// Fill of each bar; its width is progress times the frame width.
        /// </summary>
        [SerializeField] RectTransform[] mRectMinerProcessValues;
        [SerializeField] Image[] mImgCurrencies;
        [SerializeField] TextMeshProUGUI[] mTxtAmounts;
        /// <summary>
        /// Floating rate texts, obtained under a miner button on each tick and hidden when their
        /// tween ends.
        /// </summary>
        [SerializeField] List<TextMeshProUGUI> mTxtFloatingNumbers;
        /// <summary>
        /// Animators run only while their miner can be collected.
        /// </summary>
        [SerializeField] Animator[] mAnimBars;

        BuildingMineData mMineData;

        /// <summary>
        /// True when at least one unlocked miner could be collected at the last Refresh or
        /// UpdateStatus.
        /// </summary>
        public bool collectable { get; private set; }

        /// <summary>
        /// Amount per second for each mine, rebuilt on every Refresh.
        /// </summary>
        float[] mMinerRatePerSecond;

        int totalMines { get { return BuildingMineData.MINE_TYPES.Length; } }

        protected void Start()
        {
            for (int i = 0; i < totalMines; ++i)
            {
                // Each listener captures its own copy of the index.
                int temp = i;
                mBtnMiners[i].onClick.AddListener(() =>
                {
                    CollectMine(temp);
                });
                var currencyType = BuildingMineData.MINE_TYPES[i];
                mImgCurrencies[i].sprite = GeneralSetting.instance.GetCurrencyIcon(currencyType);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Floating texts are hidden and a new update coroutine is started on every enable.
            for (int i = 0; i < mTxtFloatingNumbers.Count; ++i)
            {
                mTxtFloatingNumbers[i].SetActive(false);
            }
            StartCoroutine(IE_CustomUdpate());
        }

        private void OnDisable()
        {
            // Undoes the scale tweak from an interrupted collect and rewinds the bar animators, so
            // the next enable starts from a neutral state.
            for (int i = 0; i < mRectMinersProcessBars.Length; ++i)
            {
                mRectMinersProcessBars[i].transform.localScale = Vector2.one;
            }

            for (int i = 0; i < mTxtFloatingNumbers.Count; ++i)
            {
                mTxtFloatingNumbers[i].SetActive(false);
            }

            for (int i = 0; i < mAnimBars.Length; ++i)
            {
                mAnimBars[i].Rebind();
                mAnimBars[i].enabled = false;
            }
        }

        /// <summary>
        /// Ticks once per second, but emits numbers only while the view is active and not
        /// upgrading.
        /// </summary>
        IEnumerator IE_CustomUdpate()
        {
            WaitForSeconds oneSecond = new WaitForSeconds(1);

            while (true)
            {
                if (isActive)
                {
                    if (!mMineData.isUpgrading)
                    {
                        for (int i = 0; i < totalMines; ++i)
                        {
                            // Only unlocked miners that are still filling get a number; full ones
                            // wait for collection instead.
                            if (mMineData.IsMinerUnlocked(BuildingMineData.MINE_TYPES[i]) && !mMineData.CanCollect(BuildingMineData.MINE_TYPES[i]))
                            {
                                var floatingText = mTxtFloatingNumbers.Obtain(mBtnMiners[i].transform);
                                floatingText.SetActive(true);
                                // For example, a rate of 0.3333 shows "+0.33". The text rises from
                                // a random x between -15 and 14 to y 100 over 1.5 seconds.
                                floatingText.text = "+" + System.Math.Round(mMinerRatePerSecond[i], 2);
                                var randomx = UnityEngine.Random.Range(-15, 15);
                                floatingText.transform.localPosition = new Vector2(randomx, 0);
                                LeanTween.moveLocal(floatingText.gameObject, new Vector2(randomx, 100), 1.5f).setOnComplete(() => {
                                    floatingText.SetActive(false);
                                });
                            }
                        }
                    }
                }
                yield return oneSecond;
            }
        }

        public override void Init(BuildingData pData, BuildingPanel pPanel)
        {
            base.Init(pData, pPanel);
            // mMineData is null when the data is not a BuildingMineData.
            mMineData = pData as BuildingMineData;
        }

        /// <summary>
        /// Same per-miner update as Refresh for unlocked miners, but without recomputing rates and
        /// without touching locked miners.
        /// </summary>
        public void UpdateStatus()
        {
            collectable = false;
            for (int i = 0; i < totalMines; ++i)
            {
                var mineType = BuildingMineData.MINE_TYPES[i];
                if (mMineData.IsMinerUnlocked(mineType))
                {
                    var amount = mMineData.GetMiningRate(mineType);
                    var progress = mMineData.GetMiningProgress(mineType);
                    var canCollect = mMineData.CanCollect(mineType);

                    mBtnMiners[i].enabled = (canCollect);
                    mAnimBars[i].enabled = (canCollect);
                    mRectMinersProcessBars[i].SetActive(!mMineData.isUpgrading);
                    mRectMinersProcessBars[i].parent.SetActive(!mMineData.isUpgrading);

                    var newSize = progress * mRectMinersProcessBars[i].rect.width;
                    var rect = mRectMinerProcessValues[i].sizeDelta;
                    rect.x = newSize;
                    mRectMinerProcessValues[i].sizeDelta = rect;

                    // For example, progress 0.5 with amount 10 reads "5/10", and the fill is half
                    // the frame width.
                    mTxtAmounts[i].text = string.Format("{0}/{1}",(int)(progress * amount), amount);

                    if (canCollect)
                    {
                        collectable = true;
                    }
                }
            }
        }

        public void CollectAll()
        {
            for (int i = 0; i < totalMines; ++i)
            {
                CollectMine(i);
            }
        }

        protected override void Refresh()
        {
            // The base refresh runs first so the name, level and lock are set before the mine UI.
            base.Refresh();
            collectable = false;
            mMinerRatePerSecond = new float[totalMines];
            for (int i = 0; i < totalMines; ++i)
            {
                var mineType = BuildingMineData.MINE_TYPES[i];
                var time = mMineData.GetMiningTime(mineType);
                var amount = mMineData.GetMiningRate(mineType);
                // Float division: amount 60 over time 120 gives 0.5 per second. A time of 0 yields
                // an infinite or NaN rate.
                mMinerRatePerSecond[i] = amount * 1f / time * 1f;
                if (mMineData.IsMinerUnlocked(mineType))
                {
                    var progress = mMineData.GetMiningProgress(mineType);
                    var canCollect = mMineData.CanCollect(mineType);

                    mBtnMiners[i].enabled = (canCollect);
                    mAnimBars[i].enabled = (canCollect);
                    mRectMinersProcessBars[i].SetActive(!mMineData.isUpgrading);
                    mRectMinersProcessBars[i].parent.SetActive(!mMineData.isUpgrading);
                    ResizeProgressValueBar(i, progress);

                    if (canCollect)
                    {
                        collectable = true;
                    }
                    mTxtAmounts[i].text = string.Format("{0}/{1}", (int)(progress * amount), amount);
                }
                else
                {
                    mTxtAmounts[i].text = "";
                    mBtnMiners[i].enabled = false;
                    mRectMinersProcessBars[i].SetActive(false);
                    mRectMinersProcessBars[i].parent.SetActive(false);
                }
            }
        }

        void CollectMine(int pIndex)
        {
            if (mMineData.isUpgrading) return;

            var progress = mMineData.GetMiningProgress(BuildingMineData.MINE_TYPES[pIndex]);
            // Taps on a miner that is not yet full do nothing.
            if (progress < 1)
            {
                return;
            }

            // The pulse animation is reset, and the frame pops to 1.15 scale. The fill tweens from
            // the current progress to 0 over 0.75 seconds, and the frame then scales back to 1.
            mAnimBars[pIndex].Rebind();
            mAnimBars[pIndex].enabled = false;

            mRectMinersProcessBars[pIndex].transform.localScale = Vector2.one;
            LeanTween.scale(mRectMinersProcessBars[pIndex].gameObject, Vector2.one * 1.15f, 0.5f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.value(mBtnMiners[pIndex].gameObject, progress, 0, 0.75f).setOnUpdate((float val)=> {
                ResizeProgressValueBar(pIndex, val);
            }).setOnComplete(() => {
                LeanTween.scale(mRectMinersProcessBars[pIndex].gameObject, Vector2.one, 0.25f).setEase(LeanTweenType.easeOutQuad);
            }).setEase(LeanTweenType.easeOutQuad);

            // The data hands over the mined amount, which is then shown as a currency FX from the
            // bar.
            var amount = mMineData.CollectMinedResource(BuildingMineData.MINE_TYPES[pIndex]);
            UIFXManager.instance.PlayCurrencyFX(BuildingMineData.MINE_TYPES[pIndex], new BigNumberAlpha(amount), mRectMinersProcessBars[pIndex]);
        }

        void ResizeProgressValueBar(int pIndex, float pVal)
        {
            // For example, 0.25 of a 200-unit frame gives a fill 50 wide.
            var newSize = pVal * mRectMinersProcessBars[pIndex].rect.width;
            var rect = mRectMinerProcessValues[pIndex].sizeDelta;
            rect.x = newSize;
            mRectMinerProcessValues[pIndex].sizeDelta = rect;
        }
    }
}
