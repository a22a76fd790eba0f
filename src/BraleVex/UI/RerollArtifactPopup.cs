/*
 * A popup comparing an artifact's current state with a fresh reroll and letting the player keep
 * either side. Init stores the slot and rolls at once. Each later reroll first commits the
 * previous result if the new side is selected, so consecutive rerolls build on the kept side. The
 * highlighted side is what confirm applies, and hiding the popup without confirming also goes
 * through confirm.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class RerollArtifactPopup : BraleVexBasePanel
    {

        [SerializeField] private BuyButtonTMP mBtnReroll;
        [SerializeField] private ExtButton mBtnConfirm;

        [SerializeField] private Color mHightlightColor;
        [SerializeField] private Color mNonHightlightColor;

        [Separator("New")]
        [SerializeField] private Image[] mImgNewBgs;
        [SerializeField] private ArtifactInfoShow mNewArtifact;
        [SerializeField] private Button mBtnSelectNew;

        [Separator("Old")]
        [SerializeField] private Image[] mImgOldBgs;
        [SerializeField] private ArtifactInfoShow mOldArtifact;
        [SerializeField] private Button mBtnSelectOld;

        private ArtifactSlotDisplay mArtifactSlot;
        /// <summary>
        /// The roll currently shown on the "new" side. When a roll comes back empty, it holds a
        /// copy of the artifact's current values.
        /// </summary>
        private ArtifactData.RollResult mRollResult;

        /// <summary>
        /// True while the new side is highlighted. Reroll and confirm both read it to decide
        /// whether mRollResult is applied.
        /// </summary>
        bool mSelectNew;
        bool mConfirmed;

        void Start()
        {
            mBtnReroll.onClick.AddListener(BtnReroll_Pressed);
            mBtnSelectOld.onClick.AddListener(BtnSelectOld_Pressed);
            mBtnSelectNew.onClick.AddListener(BtnSelectNew_Pressed);
            mBtnConfirm.onClick.AddListener(BtnConfirm_Pressed);
        }

        public void Init(ArtifactSlotDisplay pOldAtfSlot)
        {
            mArtifactSlot = pOldAtfSlot;
            // Clearing the result makes the first Reroll skip applying a roll that belongs to a
            // previous slot.
            mRollResult = null;
            Reroll();
        }

        private void Reroll()
        {

            UIFXManager.instance.PlayStarFX(mNewArtifact.GetIconTransform());

            // Rerolling while the new side is selected keeps the previous roll before rolling
            // again. From the old side, that roll is dropped.
            if (mRollResult != null && mSelectNew)
            {
                mArtifactSlot.data.ApplyRollResult(mRollResult);
            }

            var lNewRoll = mArtifactSlot.data.Roll();

            // A roll counts only if it has at least one new attribute. Otherwise the else branch
            // shows the current artifact on both sides.
            if (lNewRoll != null && lNewRoll?.newAttributes != null && lNewRoll.newAttributes.Count > 0)
            {
                mRollResult = lNewRoll;
                mConfirmed = false;

                // Each successful roll resets the selection to the new side, forcing a repaint
                // through pFirstRefresh.
                HightLight(true, true);

                var lOldAtfData = mArtifactSlot.data;
                mOldArtifact.SetInfo(lOldAtfData.GetName(), lOldAtfData.rarity, lOldAtfData.GetBonusDescription(), ralderix.Utils.formatUnit(lOldAtfData.qualityPower, 3), lOldAtfData.GetIcon());
                mNewArtifact.SetInfo(mRollResult.GetName(), mRollResult.newRarity, mRollResult.GetBonusDescription(), ralderix.Utils.formatUnit(mRollResult.newQP, 3), mRollResult.GetIcon());

            }
            else
            {
                // The result is built from the artifact's current attributes, quality power and
                // rarity. Confirming it re-applies the same values, so the artifact is left as it
                // was.
                mRollResult = new ArtifactData.RollResult();
                mRollResult.newAttributes = mArtifactSlot.data.getAttributes();
                mRollResult.newQP = mArtifactSlot.data.qualityPower;
                mRollResult.newRarity = mArtifactSlot.data.rarity;



                mConfirmed = false;
                HightLight(true, true);

                var lOldAtfData = mArtifactSlot.data;
                mOldArtifact.SetInfo(lOldAtfData.GetName(), lOldAtfData.rarity, lOldAtfData.GetBonusDescription(), ralderix.Utils.formatUnit(lOldAtfData.qualityPower, 3), lOldAtfData.GetIcon());
                mNewArtifact.SetInfo(lOldAtfData.GetName(), lOldAtfData.rarity, lOldAtfData.GetBonusDescription(), ralderix.Utils.formatUnit(lOldAtfData.qualityPower, 3), lOldAtfData.GetIcon());

                if (lNewRoll == null)
                {
                    Firebase.Crashlytics.Crashlytics.Log("Artifact Reroll is null");

                }
                else if (lNewRoll.newAttributes == null || lNewRoll.newAttributes.Count == 0)
                {
                    Firebase.Crashlytics.Crashlytics.Log("Artifact Reroll attributes is null");
                }
            }
            // The cost and availability are read after the roll, so they reflect the artifact's
            // state after any commit above.
            mBtnReroll.txtPrice.text = ralderix.Utils.formatUnit(mArtifactSlot.data.GetRollCost(), 3);
            mBtnReroll.enabledExt = mArtifactSlot.data.CanRoll();
        }

        private void BtnSelectOld_Pressed()
        {
            HightLight(false, false);
        }

        private void BtnSelectNew_Pressed()
        {
            HightLight(true, false);
        }

        protected override void BeforeHiding()
        {
            base.BeforeHiding();

            if (!mConfirmed)
            {
                //confirm as default
                BtnConfirm_Pressed();
            }
        }

        private void BtnReroll_Pressed()
        {
            Reroll();
        }

        private void HightLight(bool pIsNew, bool pFirstRefresh)
        {
            // Pressing the side that is already selected does nothing, unless pFirstRefresh forces
            // the colours to be set again.
            if (pIsNew == mSelectNew && !pFirstRefresh)
            {
                return;
            }

            mSelectNew = pIsNew;
            // Exactly one side gets the highlight colour, and the other side gets the
            // non-highlight colour.
            if (mSelectNew)
            {
                for (int i = 0; i < mImgNewBgs.Length; i++)
                {
                    mImgNewBgs[i].color = mHightlightColor;
                }

                for (int i = 0; i < mImgOldBgs.Length; i++)
                {
                    mImgOldBgs[i].color = mNonHightlightColor;
                }
            }
            else
            {
                for (int i = 0; i < mImgNewBgs.Length; i++)
                {
                    mImgNewBgs[i].color = mNonHightlightColor;
                }

                for (int i = 0; i < mImgOldBgs.Length; i++)
                {
                    mImgOldBgs[i].color = mHightlightColor;
                }
            }
        }

        private void BtnConfirm_Pressed()
        {
            // Only the new side changes the artifact, and the slot display is then refreshed.
            // Keeping the old side applies nothing.
            if (mSelectNew)
            {
                mArtifactSlot.data.ApplyRollResult(mRollResult);
                mArtifactSlot.Refresh();
                mConfirmed = true;
            }

            Back();
        }

    }
}
