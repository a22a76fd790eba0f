/*
 * Hosts the challenge list: three tabs (achievements, daily quests, milestones) over one recycling
 * vertical scroll view, whose rows read the current tab back through GetCurrentTab. Init wires the
 * tab toggles and must run before OnEnable does anything. Each later enable jumps to a tab with
 * something to claim, and locks the daily-quest tab until its feature unlocks. Switching tab
 * rebuilds the scroll view for that tab's list length and scrolls to a row of interest. Retarget
 * lets a row re-scroll after a claim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Common;
using Utilities.Components;
using ralderix;

namespace BraleVex.UI
{
    public class ChallengePanel : BraleVexBasePanel
    {
        [SerializeField]
        private Tab mTabAchievement;
        [SerializeField]
        private Tab mTabDailyQuest;
        [SerializeField]
        private Tab mTabMilestone;

        [SerializeField]
        private OptimizedVerticalScrollView mScrollView;

        private GameData mGameData { get { return GameData.getInstance(); } }

        private ChallengeGroup mChallengeGroup { get { return mGameData.challengeGroup; } }

        /// <summary>
        /// Starts as the enum's default value until a tab is picked; rows read it to choose their
        /// data source.
        /// </summary>
        private ChallengeType mCurrentTab;

        private void Start()
        {
            // Forces a rebuild even though the tab already matches, because nothing has been drawn
            // yet.
            SwitchTab(mCurrentTab, true);
        }

        private bool mInitialized;

        private void OnEnable()
        {
            // Does nothing until Init has run.
            if(!mInitialized)
                return;
            

            //auto skip to appropriate tab
            bool skip = false;
            var tab = mCurrentTab;
            // Claimable quests take priority over claimable achievements. If neither exists, the
            // panel stays on the current tab without a rebuild.
            if (mGameData.challengeGroup.HasClaimableQuest())
            {
                skip = true;
                tab = ChallengeType.DailyQuest;
            }
            else if (mGameData.challengeGroup.HasClaimableAchievement())
            {
                skip = true;
                tab = ChallengeType.Achievement;
            }

            if (skip)
            {
                // Switches one frame later through the coroutine, with a forced rebuild even when
                // the tab is unchanged.
                StartCoroutine(IE_SwitchTab(tab, skip));
            }

            if (!GameData.getInstance().challengeGroup.UnlockedDailyQuest)
            {
                mTabDailyQuest.Lock = true;
                // Clicking the locked tab shows a message only when GetLockFeature(7) returns a
                // milestone. The text is localized entry 61 formatted with that milestone's stage.
                mTabDailyQuest.OnClickOnLock = () =>
                {
                    var milestone = GameData.getInstance().challengeGroup.GetLockFeature(7);
                    if (milestone != null)
                    {
                        MainPanel.instance.ShowMessagePopup(new MessagesPopup.Message()
                        {
                            allowIgnore = true,
                            lockPopup = false,
                            noAction = null,
                            yesAction = () =>
                            {
                                
                            },
                            content = string.Format(Localization.Get(61),milestone.baseData.stage),
                            title = "MESSAGE",
                            yesActionLabel = "OK",
                            popupSize = new Vector2(900,600),
                        });
                    }
                };
                // Added on each enable while the tab is locked, and removed in OnDisable.
                RGame.addListener<FeatureUnlockedEvent>(OnFeatureUnlocked);
            }
            else
            {
                mTabDailyQuest.Lock = false;
            }

        }

        private IEnumerator IE_SwitchTab(ChallengeType pTab,bool pRefresh)
        {
            yield return null;
            SwitchTab(pTab, pRefresh);
        }

        private void OnFeatureUnlocked(FeatureUnlockedEvent e)
        {
            // Only feature 7, the same id passed to GetLockFeature, unlocks the tab.
            if (e.feature == 7)
            {
                mTabDailyQuest.Lock = false;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RGame.removeListener<FeatureUnlockedEvent>(OnFeatureUnlocked);
        }

        internal override void Init()
        {
            mTabAchievement.onValueChanged.AddListener(OnTabAchivement_Changed);
            mTabDailyQuest.onValueChanged.AddListener(OnTabDailyQuest_Changed);
            mTabMilestone.onValueChanged.AddListener(OnTabMilestone_Changed);

            // Turning this toggle on goes through OnTabAchivement_Changed, so the achievement tab
            // becomes current.
            mTabAchievement.isOn = true;

            mInitialized = true;
        }

        public ChallengeType GetCurrentTab()
        {
            return mCurrentTab;
        }

        private bool mFirstRefresh = true;

        public void Retarget()
        {
            // Tween-scrolls to the first claimable row of the current tab. On the milestone tab,
            // or when nothing is claimable, the position is left alone.
            var data1 = mChallengeGroup.GetAchievements();
            var data2 = mChallengeGroup.GetActivatedQuests();

            int target = -1;
            if (mCurrentTab == ChallengeType.DailyQuest)
            {
                for (int i = 0; i < data2.Count; i++)
                {
                    if(data2[i].CanClaim())
                    {
                        target = i;
                        break;
                    }
                }
            }
            else if(mCurrentTab == ChallengeType.Achievement)
            {
                for(int i = 0; i < data1.Count; i++)
                {
                    if (data1[i].CanClaim())
                    {
                        target = i;
                        break;
                    }
                }
            }
            if(target != -1)
            {
                MoveToTargetIndex(target,true);
            }
        }

        private void SwitchTab(ChallengeType pTab, bool pFirstRefresh)
        {
            // A repeated request for the current tab is ignored unless a rebuild is forced.
            if (mCurrentTab == pTab && !pFirstRefresh)
            {
                return;
            }
            // Assigned before the toggle is turned on, so a tab callback that re-enters SwitchTab
            // with false sees the same tab and returns.
            mCurrentTab = pTab;
            switch (mCurrentTab)
            {
                case ChallengeType.Achievement:
                    mTabAchievement.isOn = true;
                    break;
                case ChallengeType.DailyQuest:
                    mTabDailyQuest.isOn = true;
                    break;
                case ChallengeType.Milestone:
                    mTabMilestone.isOn = true;
                    break;
            }
            Refresh();
        }

        private void Refresh()
        {
            // An inactive panel is not rebuilt; mFirstRefresh also stays true until a real
            // rebuild.
            if (!gameObject.activeSelf)
            {
                return;
            }
            int _TargetIndex = -1;
            int _Count = 0;
            switch (mCurrentTab)
            {
                case ChallengeType.Achievement:
                    List<AchievementData> _AchievementDatas = mChallengeGroup.GetAchievements();
                    _Count = _AchievementDatas.Count;
                    for (int i = 0; i < _AchievementDatas.Count; i++)
                    {
                        if (_AchievementDatas[i].CanClaim())
                        {
                            _TargetIndex = i;
                            break;
                        }
                    }
                    break;
                case ChallengeType.Milestone:
                    // Target is one past the last finished milestone. With finished flags T,T,F,F
                    // the target is 2. If all four are finished it is 4, which MoveToTargetIndex
                    // caps to the scroll range.
                    List<MilestoneData> _MilestoneDatas = mChallengeGroup.GetVisibleMilestones();
                    _Count = _MilestoneDatas.Count;
                    for (int i = 0; i < _MilestoneDatas.Count; i++)
                    {
                        if (_MilestoneDatas[i].finished)
                        {
                            _TargetIndex = i;
                        }
                    }
                    if (_TargetIndex != -1 && _MilestoneDatas[_TargetIndex].finished)
                    {
                        _TargetIndex += 1;
                    }
                    break;
                case ChallengeType.DailyQuest:
                    List<QuestData> _QuestDatas = mChallengeGroup.GetActivatedQuests();
                    _Count = _QuestDatas.Count;
                    for (int i = 0; i < _QuestDatas.Count; i++)
                    {
                        if (_QuestDatas[i].CanClaim())
                        {
                            _TargetIndex = i;
                            break;
                        }
                    }
                    break;
            }
            // Rebuilds the scroll view with one row per item in the current tab's list.
            mScrollView.Initialize(_Count, true);

            if (_TargetIndex != -1)
            {
                // The first scroll waits 0.03 s and tweens. Later rebuilds jump at once.
                if (mFirstRefresh)
                {
                    WaitUtil.Start(0.03f, (s) =>
                    {
                        MoveToTargetIndex(_TargetIndex, true);
                    });
                }
                else
                {
                    MoveToTargetIndex(_TargetIndex);
                }
            }
            mFirstRefresh = false;
        }

        private void MoveToTargetIndex(int pIndex, bool pTween = false)
        {
            //Viewport H
            float _ViewportH = mScrollView.content.rect.height - mScrollView.scrollView.viewport.rect.height;
            // Each row is taken as 260 units tall, and the offset is capped to the scrollable
            // range, content height minus viewport height. With range 1000, index 2 gives 520 and
            // y 20; index 5 gives 1300, capped to 1000, so y is 500.
            float _Min = pIndex * 260; 
            if (_Min > _ViewportH)
            {
                _Min = _ViewportH;
            }
            // Stops any inertia so it does not fight the new position.
            mScrollView.scrollView.StopMovement();
            RectTransform mRectContent = mScrollView.content;
            if (!pTween)
            {
                mRectContent.anchoredPosition = new Vector2(0, -(_ViewportH / 2 - _Min));
            }
            else
            {
                float mY1 = mRectContent.anchoredPosition.y;
                float mY2 = -(_ViewportH / 2 - _Min);

                // Duration is distance over 5000, clamped to 0.032 to 0.32 s. A distance of 800
                // gives 0.16 s, 50 gives 0.032 s and 3000 gives 0.32 s.
                float mTime = Mathf.Abs(mY1 - mY2) / 5000f;
                if (mTime == 0)
                {
                    mRectContent.anchoredPosition = new Vector2(0, -(_ViewportH / 2 - _Min));
                }
                else if (mTime < 0.032f)
                {
                    mTime = 0.032f;
                }
                else if (mTime > 0.32f)
                {
                    mTime = 0.32f;
                }
                // The tween is bound to the panel's gameObject and writes only the content's y
                // position.
                LeanTween.value(gameObject, mY1, mY2, mTime).setOnUpdate((float val) =>
                {
                    mRectContent.anchoredPosition = new Vector2(0, val);
                });
            }
        }
        #region Tab Events

        private void OnTabMilestone_Changed(bool pVal)
        {
            // Toggles turning off also fire with false; only the one turning on switches the tab.
            if (pVal)
            {
                SwitchTab(ChallengeType.Milestone, false);
            }
        }

        private void OnTabDailyQuest_Changed(bool pVal)
        {
            if (pVal)
            {
                SwitchTab(ChallengeType.DailyQuest, false);
            }
        }

        private void OnTabAchivement_Changed(bool pVal)
        {
            if (pVal)
            {
                SwitchTab(ChallengeType.Achievement, false);
            }
        }

        #endregion
    }
}
