/*
 * Walks the player through upgrading a building. It clears the panels, returns home if a battle is
 * on, waits for the building panel and shows an intro message. Unless building 2 is already
 * current, it moves the view there. It then spotlights the info button and the upgrade button in
 * turn, and ends with a message pointed at the popup's instant button. Each step yields on the
 * TutorialsManager until the UI reaches the expected state. mBtnUpgrade and mPressed are shared
 * with the click handler that ends the upgrade wait.
 */
using System.Collections;
using UnityEngine;

namespace BraleVex.UI
{
    public class TutorialBuilding : TutorialController
    {
        ExtButton mBtnUpgrade;
        bool mPressed;

        public TutorialBuilding(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {
            MainPanel.PopAllPanel();
            if (MainPanel.InBattle)
            {
                yield return TutManager.StartCoroutine(IEBackHome());
            }
            // Holds the flow until the building panel is active, whether or not the return home
            // ran.
            yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);

            var text = Localization.Get(Localization.TUT_BUILDING_1);
            yield return TutManager.StartCoroutine(TutManager.IEShowMessage(text, null, Alignment.Center, true));

            // Building id 2 is the one this tutorial works on. When another building is current,
            // input is blocked for 0.5 s before and after the move.
            if (MainPanel.buildingPanel.CurrentBuilding.data.getId() != 2)
            {
                yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
                var waiting = true;
                // The callback ignores whether the building was reached and only clears the flag
                // that the next line waits on.
                MainPanel.buildingPanel.FocusToBuilding(2, (bool reached) => waiting = false, false);
                yield return new WaitUntil(() => waiting == false);
                yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
            }

            var btnInfoRect = MainPanel.buildingPanel.BtnInfo.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnInfoRect, Alignment.Top));
            // Goes on only once the info popup is the top panel, which follows the player's tap on
            // the info button. The popup stays locked until UnlockPanel at the end.
            yield return new WaitUntil(() => MainPanel.topPanel == MainPanel.BuildingInfoPopup);
            TutManager.LockPanel(MainPanel.BuildingInfoPopup);

            mBtnUpgrade = MainPanel.BuildingInfoPopup.BtnUprade;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(mBtnUpgrade.rectTransform, Alignment.Top));
            text = Localization.Get(Localization.TUT_BUILDING_2);
            // This call is not yielded, so the message shows while the flow goes on to wait for
            // the tap.
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, mBtnUpgrade.rectTransform, Alignment.Top));
            // A disabled button would never raise onClick, so in that case any fresh press of the
            // primary mouse button (CheckTap) ends the wait instead.
            if (mBtnUpgrade.isActiveAndEnabled && mBtnUpgrade.enabledExt)
            {
                mBtnUpgrade.onClick.AddListener(OnBtnUpgrade_Pressed);
                yield return new WaitUntil(() => mPressed);
            }
            else
            {
                yield return new WaitUntil(() => CheckTap());
            }

            TutManager.StopFocusing();
            text = Localization.Get(Localization.TUT_BUILDING_3);
            yield return TutManager.StartCoroutine(TutManager.IEShowMessage(text, MainPanel.BuildingInfoPopup.BtnInstant.rectTransform, Alignment.Top, true));

            TutManager.UnlockPanel(MainPanel.BuildingInfoPopup);
            TutManager.HideMessage();
            // Marks this tutorial done in the flow group, by its id.
            TutFlowsGroup.Finish(id);
        }

        void OnBtnUpgrade_Pressed()
        {
            mPressed = true;
            // Unsubscribes on the first press, so later clicks on the shared popup button no
            // longer reach this tutorial.
            mBtnUpgrade.onClick.RemoveListener(OnBtnUpgrade_Pressed);
        }
    }
}
