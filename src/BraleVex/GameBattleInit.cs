using System;
using System.Collections;
using BraleVex.UI;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// The start of the game, in the "Home" scene: builds RGame and GameData (the data files read, the save
    /// loaded), runs the Init and Ready chain of the scene's UI, ticks the timers, and saves when the
    /// application pauses or quits.
    /// Switches between home and the battle: the battle is the additive "Game" scene (SceneLoader), started
    /// in the game mode chosen, which becomes the current one (GameModeManager.currentGame). The UI and the
    /// scenes are scene content: where one is absent the switch goes on without it.
    /// </summary>
    public class GameBattleInit : MonoBehaviour
    {
        public static GameBattleInit instance;

        private void Awake()
        {
            // Set in Awake, before any Start in the scene runs, so scene objects can reach it from
            // their own Start.
            instance = this;
            new RGame();
            new GameData();
        }

        private void Start()
        {
            MainPanel main = FindObjectOfType<MainPanel>();
            UIControlHUD hud = FindObjectOfType<UIControlHUD>();
            TutorialsManager tutorials = FindObjectOfType<TutorialsManager>();
            // Every Init runs before any Ready, so each Ready finds the others initialised.
            // Without a MainPanel, the normal game starts at once, before the HUD and tutorials
            // are Ready.
            if (main) main.Init();
            if (hud) hud.Init();
            if (tutorials) tutorials.Init();
            if (main) main.Ready();
            else startGame(GameData.getInstance().gamePlayGroup.GameModeManager.NormalGame);
            if (hud) hud.Ready();
            if (tutorials) tutorials.Ready();
        }

        // the battle's GameManager ticks the offline seconds while it runs
        private void Update()
        {
            RGame.getInstance().update();
            if (!GameManager.instance)
            {
                GameData.getInstance().offlineGroup.onManagedUpdated(Time.deltaTime);
            }
        }

        private void OnApplicationPause(bool pPaused)
        {
            if (pPaused)
            {
                // Saves only when going to the background; resuming does nothing.
                GameData.getInstance().saveGame();
            }
        }

        private void OnApplicationQuit()
        {
            GameData.getInstance().saveGame();
        }

        public void startGame(GameModeData pMode)
        {
            // The mode being left ends its run before the new mode starts.
            setCurrentGame(pMode);
            pMode.startGame();
            if (MainPanel.instance)
            {
                MainPanel.instance.ShowBattleUI();
            }
            loadGameScene(() =>
            {
                // Runs only after the scene has loaded. Without a GameManager the mode is still
                // started, but no battle begins.
                if (GameManager.instance)
                {
                    GameManager.instance.startGame(pMode);
                }
            });
        }

        public void backToHomeScene()
        {
            GameModeManager modes = GameData.getInstance().gamePlayGroup.GameModeManager;
            setCurrentGame(modes.NormalGame);
            if (MainPanel.instance)
            {
                MainPanel.instance.ShowHomeUI();
            }
            if (SceneLoader.Instance)
            {
                SceneLoader.Instance.UnloadGame(null, null);
            }
        }

        // the mode left ends its run (a dungeon gives the normal game its data back)
        private void setCurrentGame(GameModeData pMode)
        {
            GameModeManager modes = GameData.getInstance().gamePlayGroup.GameModeManager;
            // Choosing the current mode again does nothing: no endGame and no
            // GameModeChangedEvent.
            if (modes.currentGame == pMode)
            {
                return;
            }
            modes.currentGame.endGame();
            modes.currentGame = pMode;
            // Raised after currentGame is switched, so handlers read the new mode.
            RGame.raiseEvent(new GameModeChangedEvent(pMode.getId()));
        }

        private void loadGameScene(Action pOnLoaded)
        {
            if (SceneLoader.Instance)
            {
                SceneLoader.Instance.LoadGame(true, null, pOnLoaded);
            }
            else
            {
                // the battle is in this scene: it starts on the next frame, as after a scene load
                StartCoroutine(ieNextFrame(pOnLoaded));
            }
        }

        private IEnumerator ieNextFrame(Action pAction)
        {
            yield return null;
            pAction();
        }
    }
}
