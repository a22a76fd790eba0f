/*
 * Asks whether to watch an ad for a reward. Init sets the reward icon and amount and stores the
 * callback, and the yes and no buttons both go through Answer.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class WatchAdPopup : BraleVexBasePanel
    {
        [SerializeField] private Image mImgReward;
        [SerializeField] private TextMeshProUGUI mTxtAmount;
        [SerializeField] private Button mBtnYes;
        [SerializeField] private Button mBtnNo;

        /// <summary>
        /// Null until Init, and cleared again after an answer.
        /// </summary>
        Action<bool> mOnAnswer;

        void Start()
        {
            mBtnYes.onClick.AddListener(() => Answer(true));
            mBtnNo.onClick.AddListener(() => Answer(false));
        }

        public void Init(RewardInfo pRewardInfo, Action<bool> pOnAnswer)
        {
            mOnAnswer = pOnAnswer;
            mImgReward.sprite = pRewardInfo.iconForAd;
            // A bigAmount is shown in its KKK form when present; otherwise the plain amount is
            // shown, so an amount of 50 reads "x50".
            mTxtAmount.text = "x" + (pRewardInfo.bigAmount != null ? pRewardInfo.bigAmount.GetKKKString() : pRewardInfo.amount.ToString());
        }

        // Answers once: the popup closes, then the caller hears yes (watch the ad) or no.
        void Answer(bool pYes)
        {
            Action<bool> answer = mOnAnswer;
            mOnAnswer = null;
            Back();
            answer?.Invoke(pYes);
        }
    }
}
