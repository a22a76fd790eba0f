/*
 * Shows one dungeon floor with its rewards, rules and an enter button. Init stores the level data
 * and mode, fills the reward icons, floor label, price label and rule icons, then calls Refresh.
 * Refresh shows the requirement text for a locked floor; otherwise it shows the info block and
 * enables entry when the mode's ticket can be paid. While enabled it listens for ticket changes of
 * its own mode. Entering pays a ticket first, then starts the dungeon game mode with this floor.
 */
using System.Collections.Generic;
using ralderix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    /// <summary>
    /// SHOWING INFORMATION IN FIGHT_PANEL/DUNGEON_PANEL/DUNGEON_LEVEL_ELEMENT
    /// </summary>
    public class DungeonLevelShow : MonoBehaviour
    {
        /// <summary>
        /// Only the number shown on the enter button; the payment itself goes through PayTicket for
        /// the mode.
        /// </summary>
        const int PRICE = 1;
        [SerializeField]
        TextMeshProUGUI mTxtLevel;
        [SerializeField]
        Image[] mImgRewardRarityBgs;
        [SerializeField]
        Image[] mImgRewards;
        [SerializeField]
        TextMeshProUGUI[] mTxtRewardAmounts;

        [SerializeField]
        BuyButtonTMP mBtnEnter;
        [SerializeField]
        ExtButton mBtnInfo;

        [SerializeField]
        GameObject mInfo;
        [SerializeField]
        TextMeshProUGUI mTxtRequire;

        [SerializeField]
        List<Image> mImgRules;

        /// <summary>
        /// Null until Init, so OnEnable refreshes only after data has been given.
        /// </summary>
        DungeonData mLevelData;
        int mMode;

        /// <summary>
        /// The grid is the parent of the first rule image, so mImgRules needs at least one entry.
        /// </summary>
        Transform mRulesGrid { get { return mImgRules[0].transform.parent; } }

        public BuyButtonTMP BtnEnter { get { return mBtnEnter; } }

        private void Start()
        {
            mBtnEnter.onClick.AddListener(BtnEnter_Pressed);
            mBtnInfo.onClick.AddListener(BtnInfo_Pressed);
        }

        void OnEnable()
        {
            // Added on every enable and removed in OnDisable, so the label stays current only
            // while visible.
            RGame.addListener<TicketChangedEvent>(OnTicketChanged);
            if (mLevelData != null)
            {
                Refresh();
            }
        }

        void OnDisable()
        {
            RGame.removeListener<TicketChangedEvent>(OnTicketChanged);
        }

        void OnTicketChanged(TicketChangedEvent e)
        {
            // Ticket changes of other modes are ignored.
            if (mMode != e.mode) return;
            Refresh();
        }

        /// <summary>
        /// fill data to show
        /// </summary>
        public void Init(DungeonData pLevelData, int pMode)
        {
            mMode = pMode;
            mLevelData = pLevelData;

            // All backgrounds are hidden first, so slots past the reward count stay hidden.
            for (int i = 0; i < mImgRewardRarityBgs.Length; i++)
            {
                mImgRewardRarityBgs[i].SetActive(false);
            }
            //INIT REWARDS
            List<BattleRewardDefinition> rewards = pLevelData.GetRewards(!mLevelData.IsCompleted);
            for (int i = 0; i < rewards.Count; i++)
            {
                // Stops when there are more rewards than images. The background and amount arrays
                // are indexed with the same i, so they must be at least as long as mImgRewards.
                if (mImgRewards.Length <= i)
                {
                    break;
                }
                mImgRewardRarityBgs[i].SetActive(true);
                BattleRewardDefinition r = rewards[i];
                RewardInfo info = new RewardInfo(r.rewardType, r.rewardId, r.rewardAmount, r.rewardRarity);
                mImgRewards[i].sprite = info.icon;
                // The icon is fitted to the background width minus 34; a 150-wide background gives
                // 116.
                float holderWidth = mImgRewardRarityBgs[i].rectTransform.rect.width - 34f;
                mImgRewards[i].SketchOnlyWidth(holderWidth, holderWidth);
                mTxtRewardAmounts[i].text = "x" + info.amount;
                mImgRewardRarityBgs[i].sprite = info.rarityBoxBg;
            }
            // getId is zero-based here, so id 0 shows as FLOOR 1.
            mTxtLevel.text = "FLOOR " + (pLevelData.getId() + 1);

            mBtnEnter.imgCurrencyIcon.sprite = GeneralSetting.instance.GetTicketIcon(pMode, true);
            mBtnEnter.txtPrice.text = PRICE.ToString();

            // Pooled rule images are freed, and one is obtained per rule of the floor.
            mImgRules.Free();
            for (int i = 0; i < mLevelData.baseData.rules.Length; i++)
            {
                Image img = mImgRules.Obtain(mRulesGrid);
                img.sprite = GeneralSetting.instance.GetRuleIcon(mLevelData.baseData.rules[i]);
                img.SetActive(true);
                img.SetNativeSize();
            }

            Refresh();
        }

        void BtnEnter_Pressed()
        {
            if (GameData.getInstance().arenaGroup.PayTicket(mMode))
            {
                DungeonGameMode tDungeonGameMode = GameData.getInstance().gamePlayGroup.GameModeManager.getGame<DungeonGameMode>();
                if (tDungeonGameMode != null)
                {
                    tDungeonGameMode.DungeonData = mLevelData;
                    GameBattleInit.instance.startGame(tDungeonGameMode);
                }
            }
        }

        void BtnInfo_Pressed()
        {
            MainPanel.instance.BattleGatePanel.BattleModePanel.ShowModeRules(mLevelData, transform);
        }

        void Refresh()
        {
            // On a locked floor the enter button's state is left as it was, since the info block
            // holding it is hidden.
            if (!mLevelData.IsUnlocked())
            {
                mTxtRequire.SetActive(true);
                mInfo.SetActive(false);
                return;
            }
            mTxtRequire.SetActive(false);
            mInfo.SetActive(true);
            mBtnEnter.enabledExt = GameData.getInstance().arenaGroup.CanPayTicket(mMode);
        }
    }
}
