/*
 * Reveals a claimed chest's rewards one per tap. Init takes the reward list and chest type and
 * expands type-13 rewards into equipment rewards in place. OnEnable resets the first-open flag and
 * puts the chest model in its standing pose. Each tap moves the previous card into the aligned
 * row, then plays the chest's open animation on the first tap and its continue animation after
 * that. The animation's callback shows the next card and removes that reward from the list. Once
 * the list is empty, one tap unlocks the panel and a second calls Back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Components;

namespace BraleVex.UI
{
    public class ChestOpenPopup : BraleVexBasePanel
    {
        [SerializeField] private ChestAnimationUI mChestModel;
        [SerializeField] private Button mBtnOpen;
        [SerializeField] private List<RewardDisplayFromChest> mRewardsDisplay;
        [SerializeField] private HorizontalAlignmentUI mRewardAlignment;
        int mChestType = -1;
        RewardDisplayFromChest mAnimatedReward;
        List<RewardInfo> mRewards;
        /// <summary>
        /// mProcessing is true while a card is being revealed. mCanSkip lets a tap during that time
        /// cut the reveal short. mLastTap records that the first tap on an empty list has already
        /// happened.
        /// </summary>
        bool mProcessing = false;
        bool mFirstOpen = false;
        bool mCanSkip = false;
        bool mLastTap = false;
        void Start()
        {
            if (mChestType != -1)
                RefreshAnimation();
        }
        void OnEnable()
        {
            mBtnOpen.onClick.AddListener(OnBtnOpen_Pressed);
            mFirstOpen = true;
            RefreshAnimation();
            UIControlHUD.instance.CurrencyUpdateHUD.DisableAutoDisplayUpdate();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            mBtnOpen.onClick.RemoveAllListeners();
            mProcessing = mLastTap = false;
        }

        protected override void AfterShowing()
        {
            base.AfterShowing();
            isLock = mRewards!=null && mRewards.Count > 0;
        }

        void OnBtnOpen_Pressed()
        {
            // The instance id plus fixed offsets gives this popup two separate timer keys, so each
            // timer can be cancelled on its own. This key is for the card's idle countdown and
            // safeId below is for the skip countdown.
            var falseSafeId = gameObject.GetInstanceID() + 535;
            isLock = mRewards != null && mRewards.Count > 0;
            // During a reveal, a tap is ignored until skipping is allowed. After that, a tap
            // cancels the pending idle countdown and moves straight on to the next reward.
            if (mProcessing && mCanSkip)
            {
                falseSafeId.RemoveTimeAction();
                mProcessing = false;
            }
            else if (mProcessing)
            {
                return;
            }

            if (mAnimatedReward != null)
            {
                mAnimatedReward.transform.SetParent(mRewardAlignment.transform);
                mRewardAlignment.AlignByTweener();
                mAnimatedReward.Idle();
            }

            // mRewards is read without a null check, so Init must run before the first tap.
            if (mRewards.Count > 0)
            {
                mAnimatedReward = mRewardsDisplay.Obtain(transform);
                mAnimatedReward.SetActive(false);
                mProcessing = true;
                mCanSkip = false;

                var safeId = gameObject.GetInstanceID() + 536;
                // Skipping becomes allowed after one second, even if the chest animation has not
                // called back yet.
                safeId.StartCountdown(1f, s => mCanSkip = true, () => mCanSkip);

                if (mFirstOpen)
                {
                    mFirstOpen = false;
                    mChestModel.Open(null, () =>
                     {
                         mCanSkip = true;
                         safeId.RemoveTimeAction();
                         UIFXManager.instance.PlayStarFX(mAnimatedReward.transform);

                         mAnimatedReward.SetActive(true);
                         mAnimatedReward.Init(mRewards[0]);
                         mAnimatedReward.Appear();
                         // Removing the shown entry keeps mRewards[0] as the next reward to
                         // reveal.
                         mRewards.RemoveAt(0);
                         falseSafeId.StartCountdown(mAnimatedReward.fxAnimation.GetLifeTime(), s2 =>
                         {
                             mAnimatedReward.Idle();
                             mProcessing = false;
                         });

                     });

                }
                else
                {
                    mChestModel.Cont(null, () =>
                     {
                         mCanSkip = true;

                         UIFXManager.instance.PlayStarFX(mAnimatedReward.transform);

                         mAnimatedReward.SetActive(true);
                         mAnimatedReward.Init(mRewards[0]);
                         mAnimatedReward.Appear();
                         mRewards.RemoveAt(0);
                         falseSafeId.StartCountdown(mAnimatedReward.fxAnimation.GetLifeTime(), s2 =>
                         {
                             mAnimatedReward.Idle();
                             mProcessing = false;
                         });
                     });
                }

                mLastTap = false;
            }
            else
            {
                if (mLastTap)
                {
                    Back();
                }
                mLastTap = true;
                isLock = false;
            }
        }

        public void Init(List<RewardInfo> pChestData, int pChestType)
        {            
            mChestType = pChestType;
            mRewards = pChestData;
            ReplaceEquipmentSetByEquipments(mRewards);
            mRewardsDisplay.Free();
        }

        private void RefreshAnimation()
        {
            mChestModel.SetType(mChestType);
            mChestModel.Stand();
        }

        /// <summary>
        /// Replaces each type-13 entry with one type-12 entry per gear of the hero with that id,
        /// copying amount and rarity. Each insert goes to index i, so gears A, B, C end up as C, B,
        /// A, and the loop then passes over them because they are type 12. The list is changed in
        /// place, so the caller's list changes with it.
        /// </summary>
        public void ReplaceEquipmentSetByEquipments(List<RewardInfo> pRewards)
        {
            for (int i = 0; i < pRewards.Count; i++)
            {
                var re = pRewards[i];
                if (re.type == 13)
                {
                    pRewards.RemoveAt(i);
                    var hero = GameData.getInstance().heroesGroup.getHero(re.id);
                    if (hero != null)
                    {
                        var gears = hero.GetAllGears();
                        if (gears != null)
                        {
                            foreach (var gear in gears)
                            {
                                pRewards.Insert(i, new RewardInfo(12, gear.getId(), re.amount, re.rarity, 0));
                            }
                        }
                    }
                }
            }
        }
    }
}
