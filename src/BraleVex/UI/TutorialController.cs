/*
 * Holds a tutorial's id and shortcut properties that fetch the scene and data singletons again on
 * every access. Subclasses write IEShow as a coroutine. They can reuse IEToBattle and IEBackHome,
 * which clear the panels, spotlight a HUD button and wait until the player's tap switches the game
 * state.
 */
using System.Collections;
using UnityEngine;

namespace BraleVex.UI
{
    /// <summary>
    /// One tutorial: TutorialsManager queues it by id and runs IEShow on its own coroutines.
    /// </summary>
    public abstract class TutorialController
    {
        public int id;
        public bool showing;

        public TutorialController(int pId)
        {
            id = pId;
        }

        protected MainPanel MainPanel
        {
            get
            {
                return MainPanel.instance;
            }
        }

        protected GameData GameData
        {
            get
            {
                return GameData.getInstance();
            }
        }

        protected TutFlowsGroup TutFlowsGroup
        {
            get
            {
                return GameData.getInstance().tutFlowsGroup;
            }
        }

        protected UIControlHUD UIControlHUD
        {
            get
            {
                return UIControlHUD.instance;
            }
        }

        protected TutorialsManager TutManager
        {
            get
            {
                return TutorialsManager.Instance;
            }
        }

        protected TutorialData Data
        {
            get
            {
                // Looked up in the flow group by id on each read, not cached.
                return TutFlowsGroup.GetTutorial(id);
            }
        }

        public abstract IEnumerator IEShow();

        /// <summary>
        /// True only on the frame the primary mouse button goes down, so it is meant to be polled
        /// inside WaitUntil.
        /// </summary>
        protected bool CheckTap()
        {
            return Input.GetMouseButtonDown(0);
        }

        protected IEnumerator IEToBattle()
        {
            MainPanel.PopAllPanel();
            var btnBattleRect = UIControlHUD.BtnBattle.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnBattleRect, Alignment.TopLeft));
            // Focus is cleared only after the battle has actually started, so the spotlight stays
            // on the button until then.
            yield return new WaitUntil(() => MainPanel.InBattle);
            TutManager.StopFocusing();
        }

        protected IEnumerator IEBackHome()
        {
            MainPanel.PopAllPanel();
            var btnMenuRect = UIControlHUD.BtnMenu.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnMenuRect, Alignment.TopRight));
            // Same pattern as IEToBattle, but through the menu button, waiting for the home state.
            yield return new WaitUntil(() => MainPanel.InHome);
            TutManager.StopFocusing();
        }
    }
}
