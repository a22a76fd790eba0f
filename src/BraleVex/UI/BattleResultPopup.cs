/*
 * The end-of-battle popup plays a win or lose animation and shows rewards. On a win it collects
 * each reward. It offers replay, next level and home. Init works out the result from progress, and
 * OnEnable starts the chosen animation and a staggered bump effect over the visible reward slots.
 * Replay and next level each pay one ticket for the mode before restarting, and they do nothing if
 * payment fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class BattleResultPopup : BraleVexBasePanel
    {

        [SerializeField] MySkeletonGraphic mWinAnim;
        [SerializeField] MySkeletonGraphic mLoseAnim;

        [SerializeField] Image[] mImgRewardBgs;
        [SerializeField] Image[] mImgRewardIcons;
        [SerializeField] TMPro.TextMeshProUGUI[] mTxtRewardAmounts;
        [SerializeField] Image[] mImgDoneIcons;
        [SerializeField] BuyButtonTMP mBtnReplay;
        [SerializeField] BuyButtonTMP mBtnGoToLevel;
        [SerializeField] ExtButton mBtnBackHome;

        [SerializeField] TMPro.TextMeshProUGUI mTxtRewardHeader;

        int mMode;
        BattleData mBattleData;
        float mProgress;
        /// <summary>
        /// Whichever of mWinAnim or mLoseAnim Init chose. OnEnable plays it.
        /// </summary>
        MySkeletonGraphic mAnim;

        void Start()
        {
            mBtnReplay.onClick.AddListener(onBtnReplayPressed);
            mBtnGoToLevel.onClick.AddListener(onBtnGoToLevelPressed);
            mBtnBackHome.onClick.AddListener(onBtnBackHomePressed);
        }

        private void OnEnable()
        {
            // "Appear" plays once, and its completion callback switches to a looping "Loop".
            mAnim.Play("Appear", false, (x) =>
            {
                mAnim.Play("Loop", true);
            });

            StartCoroutine(IE_BumpFX());
        }

        public void Init(int pMode, BattleData pLevelData, float pProgress, bool pFirstTime)
        {
            mMode = pMode;
            mBattleData = pLevelData;
            mProgress = pProgress;

            // A progress of 1 or more counts as a win, for example 1.0 or 1.2. Anything lower,
            // such as 0.95, is a loss.
            var lWin = mProgress >= 1;

            mTxtRewardHeader.SetActive(false);
            // All reward slots and the header are hidden first, so a loss shows no rewards and a
            // shorter reward list leaves no slots from an earlier Init.
            foreach (var item in mImgRewardBgs)
            {
                item.SetActive(false);
            }

            if (lWin)
            {
                mTxtRewardHeader.SetActive(true);

                var lRewards = mBattleData.GetRewards(pFirstTime);

                float lSplitter = 1f / lRewards.Count;
                for (int i = 0; i < lRewards.Count; i++)
                {
                    var lReward = new RewardInfo(lRewards[i].rewardType, lRewards[i].rewardId, lRewards[i].rewardAmount, lRewards[i].rewardRarity);

                    if (mProgress >= 1)
                    {
                        if (i < mImgDoneIcons.Length)
                        {
                            mImgDoneIcons[i].SetActive(true);
                        }

                        // The reward is collected before any slot bounds check, so rewards past
                        // the number of slots are still granted but not shown. The returned info
                        // replaces lReward and is what gets displayed.
                        lReward = LogicGeneral.CollectReward(lReward);
                    }
                    else
                    {
                        if (i < mImgDoneIcons.Length)
                        {
                            mImgDoneIcons[i].SetActive(false);
                        }
                    }



                    if (i < mImgRewardBgs.Length)
                    {
                        mImgRewardBgs[i].SetActive(true);
                        mImgRewardBgs[i].sprite = lReward.rarityBoxBg;
                    }

                    if (i < mImgRewardIcons.Length)
                    {
                        mImgRewardIcons[i].sprite = lReward.icon;
                        // The icon is sized to fit 34 units inside its background in each
                        // dimension. For example, a 120×100 background gives an 86×66 bound. This
                        // indexes mImgRewardBgs with the same i.
                        mImgRewardIcons[i].SetNativeSize(new Vector2(mImgRewardBgs[i].rectTransform.rect.width - 34, mImgRewardBgs[i].rectTransform.rect.height - 34));
                    }

                    if (i < mTxtRewardAmounts.Length)
                    {
                        mTxtRewardAmounts[i].text = "x" + lReward.amount;
                    }
                }
            }

            // The animation is picked here, but it is played only when OnEnable runs.
            mAnim = (lWin) ? mWinAnim : mLoseAnim;

            mLoseAnim.SetActive(!lWin);
            mWinAnim.SetActive(lWin);

            // Both buttons are enabled only when one ticket of this mode can be paid.
            mBtnGoToLevel.enabledExt = GameData.getInstance().arenaGroup.CanPayTicket(mMode, 1);
            mBtnReplay.enabledExt = GameData.getInstance().arenaGroup.CanPayTicket(mMode, 1);


            if (lWin)
            {
                SoundManager.instance.PlaySFX(50);
            }
            else
            {
                SoundManager.instance.PlaySFX(51);

            }
        }

        IEnumerator IE_BumpFX()
        {
            // One WaitForSeconds is reused for every step. Only active slots get the effect and
            // the 0.2 s wait, so a popup with two rewards takes about 0.4 s.
            WaitForSeconds lDelay = new WaitForSeconds(0.2f);
            foreach (var item in mImgRewardBgs)
            {
                if(item.gameObject.activeSelf)
				{
                    LeanFX.instance.BubbleLight(item.transform);
                    yield return lDelay;

                }
            }

        }

        void onBtnReplayPressed()
        {
            GameData lGame = GameData.getInstance();
            // The popup closes and the game restarts only if the ticket payment succeeds. The
            // current game mode is reset with true.
            if (lGame.arenaGroup.PayTicket(mMode, 1))
            {

                Back();
                GameModeData lGameModeData = lGame.CurrentGameMode();
                lGameModeData.resetGame(true);
                GameManager.instance.startGame(lGameModeData);

            }

        }

        void onBtnGoToLevelPressed()
        {
            GameData lGame = GameData.getInstance();
            // Only mode 1 has a next level. Other modes leave this button without effect.
            if (mMode == 1)
            {
                var lDungeonGameMode = lGame.gamePlayGroup.GameModeManager.getGame<DungeonGameMode>();

                if (lDungeonGameMode != null)
                {

                    var lNextData = lGame.arenaGroup.GetNextDungeon(lDungeonGameMode.DungeonData);

                    // Short-circuiting means a ticket is taken only when a next dungeon exists.
                    // The running dungeon mode is then given that dungeon and reset with false
                    // before restarting.
                    if (lNextData != null && lGame.arenaGroup.PayTicket(mMode, 1))
                    {
                        Back();
                        lDungeonGameMode.DungeonData = lNextData;
                        lDungeonGameMode.resetGame(false);
                        GameManager.instance.startGame(lDungeonGameMode);

                    }
                }
            }
        }
        void onBtnBackHomePressed()
        {
            GameBattleInit.instance.backToHomeScene();
        }


    }
}
