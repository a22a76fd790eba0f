/*
 * Shows the weekly check-in track and lets the player claim today's reward. Init only marks the
 * panel ready. Each later OnEnable hooks the claim button, rebuilds all cards through Refresh and
 * starts a countdown loop, and OnDisable unhooks the button. Refresh also runs on StartNewDay and
 * after a successful claim, and cards obtain chest skeletons through GetChestAnim during it.
 */
using BraleVex;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class DailyCheckinPanel : BraleVexBasePanel
    {
        [SerializeField]
        private List<DailyCheckinCard> mWeekDaysCard = null;
        [SerializeField]
        private DailyCheckinCard m7thDayCard = null;

        [SerializeField]
        private ExtButton mBtnClaim = null;

        [SerializeField]
        private RectTransform mLightFX = null;

        [SerializeField]
        private TextMeshProUGUI mTxtTimeRemaining = null;
        [SerializeField]
        private GameObject mLockLayer = null;
        [SerializeField]
        private List<SkeletonGraphic> mChestModels = null;
        private bool mInitialized;

        private GameData mGameData => GameData.getInstance();
        private void OnEnable()
        {
            // Enabling before Init does nothing, so no listener or coroutine exists until Init has
            // run and the panel is enabled again.
            if (!mInitialized)
                return;

            mBtnClaim.onClick.AddListener(OnBtnClaim_Pressed);
            Refresh();
            StartCoroutine(IE_Update());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            mBtnClaim.onClick.RemoveListener(OnBtnClaim_Pressed);
        }

        private IEnumerator IE_Update()
        {
            var sb = new StringBuilder();
            // Despite the variable name, the wait is half a second, so the remaining-time text
            // updates twice per second. The text is left untouched while check-in is locked.
            var oneSecond = new WaitForSeconds(0.5f);
          
            while (true)
            {
                sb.Clear();
                if(mGameData.checkinGroup.Unlocked)
                    mTxtTimeRemaining.text = sb.Append(Localization.Get(166)).Append(": ").Append(mGameData.checkinGroup.GetRemainSecondsOfDay().FormatHHMMss(true)).ToString();
                yield return oneSecond;
            }
        }
        internal override void Init()
        {
            mInitialized = true;
        }
        public void StartNewDay()
        {
            Refresh();
        }

        public SkeletonGraphic GetChestAnim(Transform pParent)
        {
            return mChestModels.Obtain(pParent);
        }
        private void Refresh()
        {
            foreach (var dayCard in mWeekDaysCard)
            {
                // Stops tweens left on the week-day cards before deciding again which card is
                // today.
                LeanTween.cancel(dayCard.gameObject);
            }
            // Returns all chest skeletons to the pool before the cards run Init, since each chest
            // card obtains one during Init.
            mChestModels.Free();
            var checkinGroup = mGameData.checkinGroup;
            var checkinRewards = checkinGroup.GetCheckinRewards();
            var unlocked = checkinGroup.Unlocked;
            for (int i = 0; i < checkinRewards.Count; i++)
            {
                // Rewards are matched to cards by list index. For days 1 to 7 in order, indexes 0
                // to 5 fill the week-day cards and index 6 goes to the 7th-day card.
                if(checkinRewards[i].baseData.day < 7)
                {
                    mWeekDaysCard[i].Init(checkinRewards[i]);
                }
                else
                {
                    m7thDayCard.Init(checkinRewards[i]);
                }
            }
            mLightFX.SetActive(unlocked);
            mLockLayer.SetActive(!unlocked);
            mBtnClaim.enabledExt = unlocked;
            mTxtTimeRemaining.enabled = unlocked;
            if (unlocked)
            {
                var todayRewardData = checkinGroup.GetTodayCheckinRewardData();
                // The claim button and light are shown only when today has an unclaimed reward.
                // With no reward data for today, both are hidden.
                if (todayRewardData == null || todayRewardData.claimed)
                {
                    mLightFX.SetActive(false);
                    mBtnClaim.SetActive(false);
                }
                else
                {
                    mLightFX.SetActive(true);
                    mBtnClaim.SetActive(true);
                }

                if(todayRewardData != null)
                {
                    // Every card was reset by its Init above, so only today's card, found by
                    // reward id, needs its animation switched on. The light is moved to that
                    // card's position.
                    if (m7thDayCard.id == todayRewardData.baseData.id)
                    {
                        m7thDayCard.SetTodayReward(true);
                        mLightFX.transform.position = m7thDayCard.transform.position;
                    }
                    else
                    {
                        m7thDayCard.SetTodayReward(false);
                        for (int i = 0; i < mWeekDaysCard.Count; i++)
                        {
                            if (mWeekDaysCard[i].id == todayRewardData.baseData.id)
                            {
                                mWeekDaysCard[i].SetTodayReward(true);
                                mLightFX.transform.position = mWeekDaysCard[i].transform.position;
                                // The looping effect is added only while today's card is still
                                // unclaimed.
                                if (!mWeekDaysCard[i].claimed)
                                    LeanFX.instance.BubbleLightLoop(mWeekDaysCard[i].transform);
                            }
                            else
                            {
                                mWeekDaysCard[i].SetTodayReward(false);
                            }
                        }

                    }
                }
           
            }    
        }

        private void OnBtnClaim_Pressed()
        {

            // On a null result nothing changes. Otherwise the cards are rebuilt to show the claim
            // and the rewards popup opens.
            var rewardInfo = mGameData.checkinGroup.ClaimTodayReward();
            if (rewardInfo != null)
            {
                Refresh();
                MainPanel.instance.ShowRewardsPopup(rewardInfo);
            }
        }
    }
}
