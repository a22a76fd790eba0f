/*
 * Shows a queue of milestone rewards one at a time. Init stores the list and shows its first
 * entry. Each press of the claim button claims that entry, removes it from the list and plays the
 * reward effect from the button. It then shows the next entry, or closes the popup once the list
 * is empty. The stored list is the caller's own object, so the claimed entries are removed from it
 * too.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ralderix;

namespace BraleVex.UI
{
    public class MilestonePopup : BraleVexBasePanel
    {
        [SerializeField] private TextMeshProUGUI mTxtStage;
        [SerializeField] private Image mImgReward;
        [SerializeField] private TextMeshProUGUI mTxtReward;
        [SerializeField] private Button mBtnClaim;

        /// <summary>
        /// The queue, whose first entry is the one on screen; Refresh and the claim handler both
        /// read index 0, so they need at least one entry.
        /// </summary>
        List<MilestoneData> mMilestones;

        void Start()
        {
            mBtnClaim.onClick.AddListener(OnBtnClaim_Pressed);
        }

        // Shows the reached milestones one after another, the lowest first.
        public void Init(List<MilestoneData> pMilestones)
        {
            mMilestones = pMilestones;
            // Init therefore needs a list with at least one entry, or the read of index 0 in
            // Refresh throws.
            Refresh();
        }

        void Refresh()
        {
            MilestoneDefinition baseData = mMilestones[0].baseData;
            mTxtStage.text = baseData.stage.ToString();

            RewardInfo reward = new RewardInfo(baseData.rewardType, baseData.rewardId, baseData.rewardAmount, baseData.rewardRarity);
            mImgReward.sprite = reward.icon;
            // A reward with a big-number unit is formatted through BigNumberAlpha; without one the
            // raw amount is shown, so an amount of 5 with no unit reads "+5".
            if (!string.IsNullOrEmpty(baseData.unitBigNumber))
            {
                mTxtReward.text = "+" + new BigNumberAlpha(baseData.rewardAmount, baseData.unitBigNumber).GetKKKString();
            }
            else
            {
                mTxtReward.text = "+" + baseData.rewardAmount;
            }
        }

        void OnBtnClaim_Pressed()
        {
            // The claim is made before the removal, so the reward comes from the entry that is on
            // screen.
            RewardInfo reward = mMilestones[0].Claim();
            mMilestones.RemoveAt(0);
            UIControlHUD.instance.ShowRewardFX(reward, mBtnClaim.transform);

            // After the last claim the list is empty, and Back closes the popup instead of calling
            // Refresh on it.
            if (mMilestones.Count > 0)
            {
                Refresh();
            }
            else
            {
                Back();
            }
        }
    }
}
