/*
 * Shows one entry in a scrolling list of reset multiplier milestones: its stage, its multiplier,
 * and a passed or not-passed icon. The scroll view asks UpdateContent for an index, and the entry
 * loads the milestone at that index from the challenge data. The whole entry fades by its distance
 * from the next milestone not yet reached.
 */
using UnityEngine;
using Utilities.Components;
using UnityEngine.UI;
using TMPro;
using ralderix;

namespace BraleVex
{
	public class GoHomeMilestone : OptimizedScrollItem
	{
		public Image card;
		public Image milestoneHolder;
		public TextMeshProUGUI tMilestone;
		public Image iconState;
		public TextMeshProUGUI tMultiplier;
		public Image holyDropIcon;

		public Sprite spriteIconPassed;
		public Sprite spriteIconNotPassed;

		void setData(MilestoneResetMultiplier pMultiplierInfo)
		{
			MilestoneResetMultiplier data = pMultiplierInfo;
			int gameStage = GameData.getInstance().CurrentGameMode().getCurrentStage();
			// A milestone counts as passed only once the current stage is strictly past it.
			bool isActived = data.Stage < gameStage;
			UIHelper.setText(tMilestone, data.Stage.ToString());
			UIHelper.setSprite(iconState, isActived ? spriteIconPassed : spriteIconNotPassed);
			UIHelper.setText(tMultiplier, Utils.formatString("x{0}", data.Value.ToString()));

			// set state //
			int currentIndex = 0;
			MilestoneResetMultiplier[] milestones = GameData.getInstance().challengeGroup.GetResetMultiplierMilestones();
			for (int i = 0; i < milestones.Length; i++)
			{
				if (milestones[i].Stage > gameStage)
				{
					currentIndex = i;
					break;
				}
			}

			bool isFull = (isActived || GetIndex() == currentIndex);
			// The passed and next milestones are opaque, the one after the next is at 0.5, and
			// later ones are at 0.25: with currentIndex 3, index 4 gets 0.5 and index 5 gets 0.25.
			setAlpha(isFull ? 1 : GetIndex() - currentIndex <= 1 ? 0.5f : 0.25f);
		}

		public override void UpdateContent(int pIndex)
		{
			// Reloads only when the index changes, so a refresh at the same index leaves the old
			// data and alpha in place.
			if (mIndex != pIndex)
			{
				mIndex = pIndex;

				MilestoneResetMultiplier data = GameData.getInstance().challengeGroup.GetResetMultiplierMilestones()[mIndex];
				setData(data);
			}
		}

		private void setAlpha(float pAlpha)
		{
			UIHelper.setAlpha(card, pAlpha);
			UIHelper.setAlpha(milestoneHolder, pAlpha);
			UIHelper.setAlpha(tMilestone, pAlpha);
			UIHelper.setAlpha(iconState, pAlpha);
			UIHelper.setAlpha(tMultiplier, pAlpha);
			UIHelper.setAlpha(holyDropIcon, pAlpha);
		}
	}
}
