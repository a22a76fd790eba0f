/*
 * A tutorial coroutine that leads the player to the blacksmith and through two of its tabs. Its
 * opening matches the magic lab tutorial: it checks the building is open, returns home and moves
 * the view to the blacksmith. It then highlights the blacksmith button, with no message, until the
 * blacksmith panel is on top. With the panel locked, it points at the Break tab and waits until
 * that tab is current, then does the same for the Craft tab. At the end it unlocks, stops
 * focusing, hides the message and finishes its tutorial id.
 */
using System.Collections;
using UnityEngine;

namespace BraleVex.UI
{
    public class TutorialBlacksmith : TutorialController
    {
        public TutorialBlacksmith(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {
            var blacksmith = GameData.buildingGroup.blacksmithData;
            // Ending here skips TutFlowsGroup.Finish, so this tutorial is not marked finished.
            if (!blacksmith.IsUnlocked() || blacksmith.isUpgrading) yield break; // the blacksmith is not open yet

            MainPanel.PopAllPanel();
            if (MainPanel.InBattle)
            {
                yield return TutManager.StartCoroutine(IEBackHome());
            }
            yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);

            if (MainPanel.buildingPanel.CurrentBuilding.data.getId() != blacksmith.getId())
            {
                yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
                var waiting = true;
                // The callback's argument is ignored, so any completion of the move ends the wait.
                MainPanel.buildingPanel.FocusToBuilding(blacksmith.getId(), (bool reached) => waiting = false, false);
                yield return new WaitUntil(() => waiting == false);
                yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
            }

            var btnBlacksmithRect = MainPanel.buildingPanel.BtnBlacksmith.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnBlacksmithRect, Alignment.Top));
            yield return new WaitUntil(() => MainPanel.topPanel == MainPanel.BlackSmithPanel);

            var panel = MainPanel.BlackSmithPanel;
            TutManager.LockPanel(panel);
            // One frame passes after locking, before the tab rects are read.
            yield return null;

            var tabBreakRect = panel.TabBreak.Image.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(tabBreakRect, Alignment.Bot));
            var text = Localization.Get(Localization.TUT_BLACKSMITH_1);
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, tabBreakRect, Alignment.Bot));
            // The wait checks the panel's current tab, so it ends at once if Break is already
            // current.
            yield return new WaitUntil(() => panel.CurrentTab == BlacksmithPanel.BlacksmithTab.Break);

            var tabCraftRect = panel.TabCraft.Image.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(tabCraftRect, Alignment.Bot));
            text = Localization.Get(Localization.TUT_BLACKSMITH_2);
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, tabCraftRect, Alignment.Bot));
            yield return new WaitUntil(() => panel.CurrentTab == BlacksmithPanel.BlacksmithTab.Craft);

            // The panel is unlocked before the tutorial finishes, so the player can use it freely
            // afterwards.
            TutManager.UnlockPanel(panel);
            TutManager.StopFocusing();
            TutManager.HideMessage();
            TutFlowsGroup.Finish(id);
        }
    }
}
