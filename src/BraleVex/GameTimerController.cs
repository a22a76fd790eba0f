/*
 * Counts down a battle timer, shown as a fill bar that blinks in its last fifth, and ends the
 * battle when it runs out. startCooldown sets the length and starts the countdown, and
 * onManagedUpdated advances it by the given delta scaled by the global timer boost. At zero, arena
 * mode ends the battle as a loss for the allies, and dungeon mode shows the result popup with how
 * far the player got.
 */
using UnityEngine;
using UnityEngine.UI;
using BraleVex.UI;
using ralderix;
using Utilities.Common;

namespace BraleVex
{
    public class GameTimerController : MonoBehaviour
	{
		public Image timerProgress;

        /// <summary>
        /// Time left, scaled by the timer boost; the countdown stops once it reaches zero or below.
        /// </summary>
        private float mSecondsRemain = 0;
        private float mMaxSeconds;
        private bool mRunning = false;
        /// <summary>
        /// Time left before the next blink toggle.
        /// </summary>
        private float mBlinkSecondElapsed = 0f;

        internal void Init()
        {
		}

		public void startCooldown(float pSeconds)
        {
            mMaxSeconds = pSeconds;
            mSecondsRemain = mMaxSeconds;
            mRunning = true;

        }

        public void stopCooldown()
        {
            mRunning = false;
        }

        public void onManagedUpdated(float pDt)
        {
            // Only the frame that crosses zero runs the expiry branch, because the next frame
            // fails the remaining-time check.
            if (mRunning && mSecondsRemain > 0)
            {
                mSecondsRemain -= pDt * GameProperties.getInstance().getTimerBoost();
                float ratio = mSecondsRemain / mMaxSeconds;
                if (timerProgress)
                {
                    timerProgress.fillAmount = ratio;
                    if (ratio <= 0.2f)
                    {
                        // Blinking uses the raw delta, so the bar toggles every 0.1 s at any timer
                        // boost.
                        mBlinkSecondElapsed -= pDt;
                        if (mBlinkSecondElapsed <= 0)
                        {
                            timerProgress.setVisible(!timerProgress.isVisible());
                            mBlinkSecondElapsed = 0.1f;
                        }
                    }
                    else
                    {
                        // Above 20 percent the bar is forced visible, so it cannot be left hidden
                        // by a blink.
                        timerProgress.setVisible(true);
                    }
                }

                if (mSecondsRemain <= 0)
                {
                    GameData gameData = GameData.getInstance();
                    int gameModeId = gameData.CurrentGameMode().getGameId();
                    switch (gameModeId)
                    {
                        case 0:
                            // timer of arena mode out, stop the battle now //
                            GameManager.instance.onTowerDestroy(GameCharacterType.ALLIES);
                            break;

                        case 1:
                            GameManager.instance.setGameState(2);
                            DungeonGameMode dunGame = gameData.gamePlayGroup.GameModeManager.getGame<DungeonGameMode>();
                            // Progress is the share of floors cleared: stage 5 of 20 gives (5 - 1)
                            // / 20 = 0.2.
                            float added = (dunGame.getCurrentStage() - 1) / (float)dunGame.getMaxGameModeStage();
                            MainPanel.instance.ShowBattleResultPopup(dunGame.getGameId(), dunGame.DungeonData, added, !dunGame.DungeonData.IsCompleted);
							// The logged floor number adds one to the dungeon id.
							FirebaseManager.LogEvent(string.Format("pass_dungeon_floor_{0}", dunGame.DungeonData.getId() + 1));
							break;
                    }
                }
                
            }
        }

        /// <summary>
        /// Restarts with the previous length; before any startCooldown that length is 0, so nothing
        /// counts down.
        /// </summary>
        internal void Refresh()
        {
            startCooldown(mMaxSeconds);
        }
    }
}
