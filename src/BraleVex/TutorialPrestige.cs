/*
 * Moves the player into battle and points at the prestige button. After its panel opens, it points
 * at that panel's go-home button until the button is pressed. The panel is locked between its
 * opening and the press; the flow then unlocks it, closes it and marks the tutorial done.
 * OnBtnResetPressed records the press and unhooks itself.
 */
using System.Collections;
using TMPro;
using Firebase.Analytics;
using System.Collections.Generic;
using BraleVex.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
#region sdk

#endregion


namespace BraleVex
{
    public class TutorialPrestige : TutorialController
    {
        public TutorialPrestige(int pId) : base(pId)
        {
        }

        /// <summary>
        /// Written only by the reset handler and never reset.
        /// </summary>
        bool mPressed;
        ExtButton mBtnReset;

        public override IEnumerator IEShow()
        {
            //neu dang ở home, ra ngoài battle trước
            while (MainPanel.InHome)
            {
                // The while repeats IEToBattle until InHome is false, not just once.
                yield return TutManager.StartCoroutine(IEToBattle());
            }
            MainPanel.PopAllPanel();

            //show message & focus vao btn reset
            var goHomeBtnRect = UIControlHUD.BtnPrestige.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(goHomeBtnRect, Alignment.Bot));
            var text = Localization.Get(248);
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, goHomeBtnRect, Alignment.Left));
            // The message is not awaited; control waits for the go-home panel to become active.
            yield return new WaitUntil(() => MainPanel.GoHomePanel.isActiveAndEnabled);
            TutManager.LockPanel(MainPanel.GoHomePanel);

            mBtnReset = MainPanel.GoHomePanel.btnGoHome;
            // The same variable is reused for the rectangle of the panel's button.
            goHomeBtnRect = mBtnReset.rectTransform;
            // Hooked before focusing, so a press during the focus animation still sets the flag.
            mBtnReset.onClick.AddListener(OnBtnResetPressed);
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(goHomeBtnRect, Alignment.Right));
            text = Localization.Get(249);
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, goHomeBtnRect, Alignment.Top));

            yield return new WaitUntil(() => mPressed);
            // Unlock comes before the pop, so the locked panel is released first.
            TutManager.UnlockPanel(MainPanel.GoHomePanel);
            MainPanel.PopPanel(true); // close go home panel, back to game
            TutManager.StopFocusing();
            TutManager.HideMessage();

            TutFlowsGroup.Finish(id);
        }

        void OnBtnResetPressed()
        {
            mPressed = true;
            mBtnReset.onClick.RemoveListener(OnBtnResetPressed);
        }
    }
}
