/*
 * Rolls an artifact once and applies the result immediately, with no choice offered. It then shows
 * the result either in the myth display or in the normal display. The choice depends on whether
 * the artifact counts as myth after the roll is applied.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RollArtifactPopup : BraleVexBasePanel
    {
        [SerializeField] ArtifactInfoShow mArtifactShow = null;
        [SerializeField] ArtifactInfoShow mMythArtifactShow = null;



        ArtifactSlotDisplay mArtifactSlot;

        public void Roll(ArtifactSlotDisplay pAtfData)
        {
            mArtifactSlot = pAtfData;
            // The roll comes from the slot's artifact data, and DisplayResult both applies it and
            // shows it.
            var lRollData = mArtifactSlot.data.Roll();
            DisplayResult(lRollData);
        }



        void DisplayResult(ArtifactData.RollResult pRollResult)
        {
            if (pRollResult != null)
            {
                mArtifactSlot.data.ApplyRollResult(pRollResult);
                mArtifactSlot.Refresh();
                // The check reads the artifact after the roll is applied, so a roll that changes
                // rarity is shown in the display that matches the new state.
                if (mArtifactSlot.data.IsMyth())
                {
                    mArtifactShow.SetActive(false);
                    mMythArtifactShow.SetActive(true);
                    mMythArtifactShow.SetInfo(pRollResult.GetName(), pRollResult.newRarity, pRollResult.GetBonusDescription(), ralderix.Utils.formatUnit(pRollResult.newQP, 3), pRollResult.GetIcon());

                }
                else
                {
                    mArtifactShow.SetActive(true);
                    mMythArtifactShow.SetActive(false);
                    mArtifactShow.SetInfo(pRollResult.GetName(), pRollResult.newRarity, pRollResult.GetBonusDescription(), ralderix.Utils.formatUnit(pRollResult.newQP, 3), pRollResult.GetIcon());

                }
            }
            else
            {
                // A null roll changes nothing. The artifact and both displays keep their previous
                // state.
                Debug.Log("Roll result is null!");
            }
        }



    }
}
