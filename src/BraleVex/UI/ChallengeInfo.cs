/*
 * Draws one row of the challenge list as a recycled scroll item, showing an achievement, a daily
 * quest or a milestone depending on the tab the challenge panel currently reports. The scroll view
 * calls UpdateContent with a row index. Refresh then fetches the matching data from the shared
 * challenge group, fills the row through the per-type method and subscribes to that data's
 * progress event, so later progress redraws the row. The claim and change-quest buttons act on the
 * stored data and then redraw. A quest-change event only re-evaluates the change-quest button.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Components;
using Utilities.Inspector;
using ralderix;

namespace BraleVex.UI
{
	public class ChallengeInfo : OptimizedScrollItem
	{
		[SerializeField]
		private CanvasGroup mCanvasGroup;
		[SerializeField]
		private Image mImgBackground;
		[SerializeField]
		private Sprite mSptRewardBgHide;
		[SerializeField]
		private Sprite mSptRewardBgShow;
		/// <summary>
		/// Tint for the reward background of a milestone that is not yet revealed; revealed rows
		/// set the colour back to white.
		/// </summary>
		[SerializeField]
		private Color mColorRewardBgHide;
		[Separator("Left")]
		[SerializeField]
		private Image mImgRewardBg;
		[SerializeField]
		private Image mImgRewardIcon;
		[SerializeField]
		private TextMeshProUGUI mTxtIndex;
		[SerializeField]
		private TextMeshProUGUI mTxtAmount;

		[Separator("Mid")]
		[SerializeField]
		private TextMeshProUGUI mTxtDescription;
		[SerializeField]
		private Image mImgProgressBar;
		[SerializeField]
		private Image mImgProgressBarValue;
		[SerializeField]
		private TextMeshProUGUI mTxtProgressValue;
		[SerializeField]
		private TextMeshProUGUI mTxtCompletion;
        /// <summary>
        /// Shown only while DevSetting.CheatGeneral is set, and Refresh also hides it on the
        /// milestone tab.
        /// </summary>
        [SerializeField]
        [Tooltip("Cheat")]
        private Button mBtnAdd;
		[SerializeField]
		private Animator mCompleteFX;

		/// <summary>
		/// Read once, on the first Refresh: the fill's RectTransform and the full size of the bar
		/// background. That full width counts as 100% progress.
		/// </summary>
		private RectTransform mRectProgressBarValue;
		private Vector2 mBarSize;

		[Separator("Right")]
		[SerializeField]
		private Image mImgCompletedMark;
		[SerializeField]
		private ExtButton mBtnClaim;
		[SerializeField]
		private ExtButton mBtnChangeQuest;
		[SerializeField]
		private Image mImgGiftBox;

		private GameData mGameData { get { return GameData.getInstance(); } }
		private ChallengeGroup mChallengeGroup { get { return mGameData.challengeGroup; } }
		/// <summary>
		/// The data drawn last. Only Refresh sets it, and Refresh uses it to unhook the old
		/// progress event before switching to other data.
		/// </summary>
		private ChallengeData mChallengeData;
		/// <summary>
		/// Reward built by the most recent per-type refresh; the claim handler reads it to choose
		/// the effect.
		/// </summary>
		private RewardInfo mReward;

		private void Start ()
		{
			mBtnClaim.onClick.AddListener (OnBtnClaim_Pressed);
			mBtnChangeQuest.onClick.AddListener (OnBtnChangeQuest_Pressed);
		}

		private void OnEnable ()
		{
			// Before the first UpdateContent there is nothing to draw, so no handler is subscribed
			// and the row waits for the scroll view to assign an index.
			if (mChallengeData == null)
			{
				return;
			}
			mBtnAdd.SetActive (DevSetting.CheatGeneral);

			mGameData.challengeGroup.onQuestChanged += OnQuestChanged;
			Refresh ();
		}

		private void OnDisable ()
		{
			if (mChallengeData != null)
			{
				// Unhooks progress so a disabled row is not redrawn. The quest-change handler is
				// removed every time, and removing a handler that was never added to a C# event
				// has no effect.
				mChallengeData.RemoveProgressChangeEvent (OnProgressChanged);
			}
			mGameData.challengeGroup.onQuestChanged -= OnQuestChanged;
		}

		public override void UpdateContent (int pIndex)
		{
			// Recycled rows are redrawn only when their index changes; an unchanged index keeps
			// the current content and subscriptions.
			if (mIndex != pIndex)
			{
				mIndex = pIndex;
				// The index label is hidden on every reassignment, though the per-type methods
				// still write the id into it.
				mTxtIndex.enabled = false;
				Refresh ();
			}
		}

		private void Refresh ()
		{
			if (mRectProgressBarValue == null)
			{
				mRectProgressBarValue = mImgProgressBarValue.GetComponent<RectTransform> ();
				mBarSize = mImgProgressBar.GetComponent<RectTransform> ().sizeDelta;
			}
			if (mChallengeData != null)
			{
				// The old data's progress handler must come off before mChallengeData is replaced;
				// otherwise progress on data no longer shown would keep redrawing this row.
				mChallengeData.RemoveProgressChangeEvent (OnProgressChanged);
			}
			// The tab decides which list mIndex points into, so the same index gives different
			// data on each tab. A null result is passed on, and the per-type methods then empty
			// the row.
			ChallengeType mType = MainPanel.instance.ChallengePanel.GetCurrentTab ();
			switch (mType)
			{
				case ChallengeType.Achievement:
					AchievementData _AchievementData = mChallengeGroup.GetAchievement (mIndex);
					RefreshAchievement (_AchievementData);
					mChallengeData = _AchievementData;
					break;
				case ChallengeType.DailyQuest:
					QuestData _QuestData = mChallengeGroup.GetActivatedQuest (mIndex);
					RefreshQuest (_QuestData);
					mChallengeData = _QuestData;
					break;
				case ChallengeType.Milestone:
					MilestoneData _MilestoneData = mChallengeGroup.GetVisibleMilestone (mIndex);
					RefreshMilestone (_MilestoneData);
					mChallengeData = _MilestoneData;
					break;
			}

			if (mChallengeData != null)
			{
				mChallengeData.AddProgressChangeEvent (OnProgressChanged);
			}
			mBtnAdd.SetActive (DevSetting.CheatGeneral && mType != ChallengeType.Milestone);
		}

		private void RefreshAchievement (AchievementData pData)
		{
			// Each part is shown only when data exists. With null data the row is emptied, and the
			// method returns before it touches the reward or the text.
			mImgRewardBg.SetActive (pData != null);
			mImgProgressBar.SetActive (pData != null);
			mTxtDescription.SetActive (pData != null);
			mTxtCompletion.SetActive (pData != null);
			mBtnClaim.SetActive (pData != null);
			mImgCompletedMark.SetActive (pData != null);

			if (pData == null)
			{
				return;
			}

			bool _Finished = pData.finished;
			mReward = new RewardInfo (pData.baseData.rewardType, pData.baseData.rewardId, pData.GetRewardAmount (), pData.baseData.rewardRarity);
			// Tries the default icon first. If that gives no sprite, useDefaultIcon is switched
			// off before icon is read again for the image.
			mReward.useDefaultIcon = true;
			if (mReward.icon == null)
			{
				mReward.useDefaultIcon = false;
			}
			mImgRewardIcon.sprite = mReward.icon;
			mImgRewardIcon.SetNativeSize (new Vector2 (160, 160));

			mTxtIndex.text = pData.getId ().ToString ();
			mTxtAmount.text = "x" + pData.GetRewardAmount ();

			//Text
			StringBuilder _Builder = new StringBuilder ();
			// Name and description are each added only when non-empty, as TextMesh Pro rich text:
			// the name at size 50 followed by a newline, the description at size 45. If both are
			// empty the label is blank.
			if (!string.IsNullOrEmpty (pData.GetName ()))
			{
				_Builder.Append ("<size=50>").Append (pData.GetName ()).Append ("</size>").Append ("\n");
			}
			if (!string.IsNullOrEmpty (pData.GetDescription ()))
			{
				_Builder.Append ("<size=45>").Append (pData.GetDescription ()).Append ("</size>");
			}
			mTxtDescription.text = _Builder.ToString ();

			// Finished rows swap the progress bar for the completion label.
			mImgProgressBar.SetActive (!_Finished);
			mTxtCompletion.SetActive (_Finished);

			bool _apCompleteFX = false;
			if (!_Finished)
			{
				mTxtProgressValue.text = pData.GetCurrentProgressText ();

				//Progress Value
				float _ProgressValue = pData.GetCurrentProgress ();
				Vector2 _Size = mRectProgressBarValue.sizeDelta;
				// Fill width is the bar width times progress, clamped to the range 45 to the bar
				// width. For a 600-wide bar, 0.02 gives 12, raised to 45; 0.5 gives 300; 1.3 gives
				// 780, cut to 600.
				_Size.x = mBarSize.x * _ProgressValue;
				if (_Size.x < 45)
				{
					_Size.x = 45;
				}
				if (_Size.x > mBarSize.x)
				{
					_Size.x = mBarSize.x;
				}
				mRectProgressBarValue.sizeDelta = _Size;

				//FX
				_apCompleteFX = _ProgressValue >= 1;
			}
			// The effect runs only for an unfinished item whose progress has reached 1; finished
			// items never show it.
			mCompleteFX.SetActive (_apCompleteFX);
			mCompleteFX.enabled = _apCompleteFX;

			//No Refresh for Achievement
			mBtnChangeQuest.SetActive (false);
			// The claim button stays visible for every unfinished achievement and is only greyed
			// out through enabledExt until CanClaim is true.
			mBtnClaim.SetActive (!_Finished);
			mBtnClaim.enabledExt = pData.CanClaim ();
			mImgCompletedMark.SetActive (_Finished);
			mImgGiftBox.SetActive (false);

			// Restores full opacity and the shown background, since a recycled row may last have
			// drawn a hidden milestone.
			mCanvasGroup.alpha = 1;
			mImgRewardBg.sprite = mSptRewardBgShow;
			mImgRewardBg.color = Color.white;
		}

		private void RefreshMilestone (MilestoneData pData)
		{
			mImgRewardBg.SetActive (pData != null);
			mImgProgressBar.SetActive (pData != null);
			mTxtDescription.SetActive (pData != null);
			mTxtCompletion.SetActive (pData != null);
			mBtnClaim.SetActive (pData != null);
			mImgCompletedMark.SetActive (pData != null);

			if (pData == null)
			{
				return;
			}

			// ShouldDisplay decides whether the milestone is revealed. Hidden milestones get a
			// placeholder icon, no amount and no progress, and are drawn at half opacity.
			bool _Display = pData.ShouldDisplay ();
			bool _Finished = pData.finished;
			mReward = new RewardInfo (pData.baseData.rewardType, pData.baseData.rewardId, pData.GetRewardAmount (), pData.baseData.rewardRarity);
			mReward.useDefaultIcon = true;
			if (mReward.icon == null)
			{
				mReward.useDefaultIcon = false;
			}

			mTxtIndex.text = pData.getId ().ToString ();

			//Text
			StringBuilder _Builder = new StringBuilder ();
			// The title is localized entry 62 formatted with the milestone stage; milestones show
			// no description.
			string _Name = string.Format (Localization.Get (62), pData.baseData.stage);
			_Builder.Append ("<size=50>").Append (_Name).Append ("</size>").Append ("\n");
			mTxtDescription.text = _Builder.ToString ();

			if (_Display)
			{
				mImgRewardIcon.sprite = mReward.icon;
				mImgRewardIcon.SetNativeSize (new Vector2 (160, 160));

				mTxtAmount.text = "x" + pData.GetRewardAmount ();

				mImgProgressBar.SetActive (!_Finished);
				mTxtCompletion.SetActive (_Finished);

				if (!_Finished)
				{
					mTxtProgressValue.text = pData.GetCurrentProgressText ();

					//Progress Value
					float _ProgressValue = pData.GetCurrentProgress ();
					Vector2 _Size = mRectProgressBarValue.sizeDelta;
					_Size.x = mBarSize.x * _ProgressValue;
					if (_Size.x < 45)
					{
						_Size.x = 45;
					}
					if (_Size.x > mBarSize.x)
					{
						_Size.x = mBarSize.x;
					}
					mRectProgressBarValue.sizeDelta = _Size;
				}
				mCanvasGroup.alpha = 1;
				mImgRewardBg.sprite = mSptRewardBgShow;
				mImgRewardBg.color = Color.white;
			}
			else
			{
				// Placeholder icon looked up by name from the general settings.
				mImgRewardIcon.sprite = GeneralSetting.instance.GetCommonIcon ("graphCraft02C");
				mImgRewardIcon.SetNativeSize (new Vector2 (160, 160));

				mTxtAmount.text = "";

				mImgProgressBar.SetActive (false);
				mTxtCompletion.SetActive (false);

				mCanvasGroup.alpha = 0.5f;
				mImgRewardBg.sprite = mSptRewardBgHide;
				mImgRewardBg.color = mColorRewardBgHide;
			}
			// Milestones never show the completion effect, the claim button or the change button.
			// The gift box appears only on this tab, and the completed mark follows finished even
			// while the milestone is hidden.
			mCompleteFX.SetActive (false);

			mBtnChangeQuest.SetActive (false);
			mBtnClaim.SetActive (false);
			mImgCompletedMark.SetActive (_Finished);
			mImgGiftBox.SetActive (true);
		}

		private void RefreshQuest (QuestData pData)
		{
			mImgRewardBg.SetActive (pData != null);
			mImgProgressBar.SetActive (pData != null);
			mTxtDescription.SetActive (pData != null);
			mTxtCompletion.SetActive (pData != null);
			mBtnClaim.SetActive (pData != null);
			mImgCompletedMark.SetActive (pData != null);

			if (pData == null)
			{
				return;
			}

			bool _Finished = pData.finished;
			mReward = new RewardInfo (pData.baseData.rewardType, pData.baseData.rewardId, pData.GetRewardAmount (), pData.baseData.rewardRarity);
			mReward.useDefaultIcon = true;
			if (mReward.icon == null)
			{
				mReward.useDefaultIcon = false;
			}

			mTxtIndex.text = pData.getId ().ToString ();
			mTxtAmount.text = "x" + pData.GetRewardAmount ();

			mImgRewardIcon.sprite = mReward.icon;
			mImgRewardIcon.SetNativeSize (new Vector2 (160, 160));

			//Text
			StringBuilder _Builder = new StringBuilder ();
			if (!string.IsNullOrEmpty (pData.GetName ()))
			{
				_Builder.Append ("<size=50>").Append (pData.GetName ()).Append ("</size>").Append ("\n");
			}
			if (!string.IsNullOrEmpty (pData.GetDescription ()))
			{
				_Builder.Append ("<size=45>").Append (pData.GetDescription ()).Append ("</size>");
			}
			mTxtDescription.text = _Builder.ToString ();

			mImgProgressBar.SetActive (!_Finished);
			mTxtCompletion.SetActive (_Finished);
			bool _ApCompleteFX = false;
			if (!_Finished)
			{
				mTxtProgressValue.text = pData.GetCurrentProgressText ();

				//Progress Value
				float _ProgressValue = pData.GetCurrentProgress ();
				Vector2 _Size = mRectProgressBarValue.sizeDelta;
				_Size.x = mBarSize.x * _ProgressValue;
				if (_Size.x < 45)
				{
					_Size.x = 45;
				}
				if (_Size.x > mBarSize.x)
				{
					_Size.x = mBarSize.x;
				}
				mRectProgressBarValue.sizeDelta = _Size;

				_ApCompleteFX = _ProgressValue >= 1;
			}
			mCompleteFX.SetActive (_ApCompleteFX);
			mCompleteFX.enabled = _ApCompleteFX;

			bool _CanClaim = pData.CanClaim ();
			// Change is offered only for an unfinished quest that cannot be claimed yet, and only
			// while the group still allows changes.
			mBtnChangeQuest.SetActive (!_Finished && mGameData.challengeGroup.CanChangeQuest () && !_CanClaim);
			mBtnClaim.enabledExt = _CanClaim;
			// Unlike achievements, the quest claim button is hidden entirely until the quest can
			// be claimed.
			mBtnClaim.SetActive (_CanClaim);
			mImgCompletedMark.SetActive (_Finished);
			mImgGiftBox.SetActive (false);

			mCanvasGroup.alpha = 1;
			mImgRewardBg.sprite = mSptRewardBgShow;
			mImgRewardBg.color = Color.white;
		}

		private void OnProgressChanged ()
		{
			Refresh ();
		}

		private void OnBtnChangeQuest_Pressed ()
		{
			// Only quests can be changed. After ChangeQuest the row redraws with whatever quest
			// the group now returns for this index.
			if (mChallengeData is QuestData)
			{
				mGameData.challengeGroup.ChangeQuest (mChallengeData as QuestData);
				Refresh ();
			}
		}

		private void OnBtnClaim_Pressed ()
		{
            // Nothing happens unless Claim returns non-null. On success the row redraws, the panel
            // scrolls to the next claimable row, and the reward is presented.
            if (mChallengeData.Claim () != null)
            {
                Refresh();
                MainPanel.instance.ChallengePanel.Retarget();

                // Type 1 rewards play a currency effect starting at the claim button; every other
                // type opens the rewards popup with the single reward.
                switch (mReward.type)
                {
                    case 1:
                        UIFXManager.instance.PlayCurrencyFX(mReward.id, new BigNumberAlpha(mReward.amount), mBtnClaim.transform);
                        break;
                    default:
                        MainPanel.instance.ShowRewardsPopup(new List<RewardInfo>() { mReward });
                        break;
                }
            }
        }

		private void OnQuestChanged ()
		{
			if (mChallengeData is QuestData)
			{
				// Repeats RefreshQuest's change-button rule without redrawing the rest of the row.
				mBtnChangeQuest.SetActive (!mChallengeData.finished && mGameData.challengeGroup.CanChangeQuest () && !mChallengeData.CanClaim ());
			}
		}
	}
}
