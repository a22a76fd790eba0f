/*
 * A tutorial coroutine that leads the player to the magic lab and to rolling an artifact. It ends
 * at once if the lab is locked or upgrading. Otherwise it closes every panel, returns home from
 * battle and moves the building view to the lab. It then highlights the lab button with a message
 * and waits until the artifact panel is on top. It locks that panel, points at the first slot's
 * roll button and waits for a press or a tap. Finally it shows a closing message, unlocks the
 * panel and finishes its tutorial id.
 */
using System.Collections;
using UnityEngine;

namespace BraleVex.UI
{
    public class TutorialArtifact : TutorialController
    {
        ExtButton mBtnRoll;
        /// <summary>
        /// Set by the one-time roll button listener; the wait for a press ends when it becomes
        /// true.
        /// </summary>
        bool mPressed;

        public TutorialArtifact(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {
            var magicLab = GameData.buildingGroup.magicLabData;
            // Ending here skips TutFlowsGroup.Finish, so this tutorial is not marked finished.
            if (!magicLab.IsUnlocked() || magicLab.isUpgrading) yield break; // the magic room is not open yet

            MainPanel.PopAllPanel();
            if (MainPanel.InBattle)
            {
                yield return TutManager.StartCoroutine(IEBackHome());
            }
            yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);

            // The view is moved only when another building is focused; the callback ignores its
            // argument, so any completion ends the wait.
            if (MainPanel.buildingPanel.CurrentBuilding.data.getId() != magicLab.getId())
            {
                // Input is blocked for half a second before and after the move.
                yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
                var waiting = true;
                MainPanel.buildingPanel.FocusToBuilding(magicLab.getId(), (bool reached) => waiting = false, false);
                yield return new WaitUntil(() => waiting == false);
                yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
            }

            var btnMagicLabRect = MainPanel.buildingPanel.BtnMagicLab.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnMagicLabRect, Alignment.Top));
            var text = Localization.Get(Localization.TUT_ARTIFACT_1);
            // The message coroutine is not awaited, so the wait for the artifact panel starts
            // while the message is showing.
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, btnMagicLabRect, Alignment.Top));
            yield return new WaitUntil(() => MainPanel.topPanel == MainPanel.ArtifactPanel);

            TutManager.LockPanel(MainPanel.ArtifactPanel);
            // One frame passes after locking, before the first slot is read.
            yield return null;

            var slot = MainPanel.ArtifactPanel.GetFirstSlot();
            if (slot != null)
            {
                mBtnRoll = slot.BtnRoll;
                yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(mBtnRoll.rectTransform, Alignment.Bot));
                text = Localization.Get(Localization.TUT_ARTIFACT_2);
                TutManager.StartCoroutine(TutManager.IEShowMessage(text, mBtnRoll.rectTransform, Alignment.Bot));
                // The listener is added only to an active, enabled roll button; otherwise the step
                // ends on a tap.
                if (mBtnRoll.isActiveAndEnabled && mBtnRoll.enabledExt)
                {
                    mBtnRoll.onClick.AddListener(OnBtnRoll_Pressed);
                    yield return new WaitUntil(() => mPressed);
                }
                else
                {
                    yield return new WaitUntil(() => CheckTap());
                }
            }

            TutManager.StopFocusing();
            text = Localization.Get(Localization.TUT_ARTIFACT_3);
            // Unlike the earlier messages, this one is awaited before the panel is unlocked.
            yield return TutManager.StartCoroutine(TutManager.IEShowMessage(text, null, Alignment.Center, true));

            TutManager.UnlockPanel(MainPanel.ArtifactPanel);
            TutManager.HideMessage();
            TutFlowsGroup.Finish(id);
        }

        void OnBtnRoll_Pressed()
        {
            mPressed = true;
            // The listener removes itself, so it runs for a single press.
            mBtnRoll.onClick.RemoveListener(OnBtnRoll_Pressed);
        }
    }
}
