/*
 * Renders one day of the daily check-in track from a CheckinRewardData: day label, quantity,
 * claimed toggle, and either a reward icon or a pooled chest skeleton. Init fills everything and
 * clears the today highlight, so the owning panel must call SetTodayReward(true) afterwards on the
 * current day's card.
 */
using BraleVex;
using BraleVex.UI;
using Newtonsoft.Json.Linq;
using TMPro;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class DailyCheckinCard : MonoBehaviour
    {
        private const int DEFAULT_ICON_REWARD_TYPE = 5;

        public int id => mData.baseData.id;
        public bool claimed => mData.claimed;

        [SerializeField]
        private CanvasGroup mCanvasGroup = null;

        [SerializeField]
        private TextMeshProUGUI mTxtDay = null;
        [SerializeField]
        private Image mImgRewardIcon = null;
        [SerializeField]
        private Toggle mToggle = null;
        [SerializeField]
        private TextMeshProUGUI mTxtQuantity = null;
        [SerializeField]
        private Animator mAnimator = null;

        private bool mIsRewardToday = false;
        private CheckinRewardData mData = null;
        private ChestAnimationUI mChestAnimation;

        public void Init(CheckinRewardData pData)
        {
            mData = pData;
            mToggle.isOn = mData.claimed;
            // Claimed days are dimmed to half opacity and shown with the toggle on.
            mCanvasGroup.alpha = mData.claimed ? 0.5f : 1f;

            mTxtDay.text = string.Format("Day {0}", mData.baseData.day);
            mTxtQuantity.text = string.Format("x{0}", mData.baseData.rewardAmount);

            var baseData = pData.baseData;
            if(baseData.rewardType == (int)RewardType.CHEST)
            {
                // Chest rewards borrow a SkeletonGraphic from the panel's pool, placed under the
                // icon's parent, and the static icon is hidden.
                SkeletonGraphic chestAnim = MainPanel.instance.DailyCheckinPanel.GetChestAnim(mImgRewardIcon.transform.parent);
                chestAnim.SetActive(true);
                // Builds the skeleton on first use so Skeleton is available for the skin calls
                // below.
                if (chestAnim.Skeleton == null)
                    chestAnim.Initialize(true);

                mChestAnimation = new ChestAnimationUI();
                mChestAnimation.chestAnimation = chestAnim;
                // The day 7 card shows the chest at full scale and lower in the card, while the
                // other days use half scale.
                if (pData.baseData.day == 7)
                {
                    chestAnim.rectTransform.anchoredPosition = new Vector3(0,-100,0);
                    chestAnim.transform.localScale = Vector3.one;
                }
                else
                {
                    chestAnim.rectTransform.anchoredPosition = new Vector3(0,-43,0);
                    chestAnim.transform.localScale = Vector3.one * 0.5f;
                }

                var chest = GameData.getInstance().shopItemGroup.GetChest(baseData.rewardId);
                // The skin follows the chest's shop type. When the reward id has no matching
                // chest, a fixed fallback skin is set.
                if (chest != null)
                    mChestAnimation.SetType(chest.baseData.type);
                else
                    mChestAnimation.chestAnimation.Skeleton.SetSkin("1");
                mImgRewardIcon.SetActive(false);
            }
            else
            {
                RewardInfo reward = new RewardInfo(baseData.rewardType, baseData.rewardId, baseData.rewardAmount, baseData.rewardRarity);
                // Rewards of this type set useDefaultIcon before the icon is read.
                if (baseData.rewardType == DEFAULT_ICON_REWARD_TYPE)
                    reward.useDefaultIcon = true;
                mImgRewardIcon.sprite = reward.icon;
                mImgRewardIcon.SetActive(true);
            }
            SetTodayReward(false);
        }

        //Anim
        public void SetTodayReward(bool pValue)
        {
            mIsRewardToday = pValue;
            if (mAnimator != null && pValue)
            {
                mAnimator.enabled = true;
            }
            else if (mAnimator != null)
            {
                mAnimator.Rebind();
                mAnimator.enabled = false;
            }
        }
    }
}
