/*
 * Guides the player from home into dungeon mode. It spotlights the battle gate button with a
 * message and waits for BattleGatePanel to be on top, then locks that panel. Next it spotlights
 * the dungeon's Enter button and waits for its click. Finally it unlocks the panel, clears the
 * focus and message, and finishes the tutorial. mBtnEnter and mPressed link the coroutine to the
 * click handler.
 */
using System.Collections;
using UnityEngine;

namespace BraleVex.UI
{
    public class TutorialDungeonMode : TutorialController
    {
        ExtButton mBtnEnter;
        bool mPressed;

        public TutorialDungeonMode(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {
            MainPanel.PopAllPanel();
            if (MainPanel.InBattle)
            {
                yield return TutManager.StartCoroutine(IEBackHome());
            }

            var btnGateRect = UIControlHUD.BtnBattleGate.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnGateRect, Alignment.TopLeft));
            var text = Localization.Get(Localization.TUT_DUNGEON_1);
            // Not yielded: the message stays up while the flow waits for the gate panel.
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, btnGateRect, Alignment.TopLeft));
            yield return new WaitUntil(() => MainPanel.topPanel == MainPanel.BattleGatePanel);

            TutManager.LockPanel(MainPanel.BattleGatePanel);
            mBtnEnter = MainPanel.BattleGatePanel.DungeonMode.BtnEnter;
            // The listener is attached before the focus coroutine, so a click during the focus
            // step still sets mPressed.
            mBtnEnter.onClick.AddListener(OnBtnEnter_Pressed);
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(mBtnEnter.rectTransform, Alignment.Top));
            yield return new WaitUntil(() => mPressed);

            TutManager.UnlockPanel(MainPanel.BattleGatePanel);
            TutManager.StopFocusing();
            TutManager.HideMessage();
            TutFlowsGroup.Finish(id);
        }

        void OnBtnEnter_Pressed()
        {
            mPressed = true;
            // Removes itself after the first click, so only one press is ever recorded.
            mBtnEnter.onClick.RemoveListener(OnBtnEnter_Pressed);
        }
    }
}
