/*
 * Runs a tutorial step that guides the player to upgrade one hero skill. IEShow clears open
 * panels, moves to battle if in home, highlights the HUD upgrade button, then waits for the
 * upgrade panel to open before pointing at an upgradable hero's button. OnBtnUpgrade_Pressed sets
 * the flag IEShow polls and detaches itself.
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
    public class TutorialUpgrade : TutorialController
    {
        public TutorialUpgrade(int pId) : base(pId)
        {
        }

        ExtButton mBtnUpgrade;
        /// <summary>
        /// Set only by OnBtnUpgrade_Pressed; the WaitUntil after the hero focus polls it.
        /// </summary>
        bool mPressed;

        public override IEnumerator IEShow()
        {
            MainPanel.PopAllPanel();
            if (MainPanel.InHome)
            {
                yield return TutManager.StartCoroutine(IEToBattle());
            }

            var btnUpgradeRect = UIControlHUD.BtnUpgrade.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnUpgradeRect, Alignment.Left));
            var text = Localization.Get(240);
            // Not yielded, so the message shows while the next line waits.
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, btnUpgradeRect, Alignment.TopLeft));
            // Waits with no timeout until the player opens the upgrade panel.
            yield return new WaitUntil(() => MainPanel.UpgradeSkillPanel.gameObject.activeSelf);

            // Locked in both branches and unlocked at the end of IEShow.
            TutManager.LockPanel(MainPanel.UpgradeSkillDetailPanel);

            var upgradableHero = MainPanel.UpgradeSkillPanel.GetUpgradableHero();
            if (upgradableHero != null)
            {
                mBtnUpgrade = upgradableHero.btnUpgrade;
                mBtnUpgrade.onClick.AddListener(OnBtnUpgrade_Pressed);
                btnUpgradeRect = upgradableHero.btnUpgrade.rectTransform;
                yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnUpgradeRect, Alignment.Right));
                text = Localization.Get(241);
                TutManager.StartCoroutine( TutManager.IEShowMessage(text, btnUpgradeRect, Alignment.Bot));
                yield return new WaitUntil(() => mPressed);


                TutManager.StopFocusing();
                TutManager.HideMessage();
                // The flow is marked finished only here; with no upgradable hero it is not.
                TutFlowsGroup.Finish(id);
            }
            else
            {
                TutManager.StopFocusing();
                TutManager.HideMessage();
            }

            TutManager.UnlockPanel(MainPanel.UpgradeSkillDetailPanel);
        }

        private void OnBtnUpgrade_Pressed()
        {
            mPressed = true;
            // Detached after the first press so later clicks do not re-enter.
            mBtnUpgrade.onClick.RemoveListener(OnBtnUpgrade_Pressed);
        }

    }
}
