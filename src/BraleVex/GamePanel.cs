/*
 * Holds the battle HUD: on Awake it hides every hub, initializes each one and subscribes to
 * BattleInitializedEvent. When a battle starts, it shows all hubs and refreshes the wave progress,
 * boss button and game timer. The subscription is removed in OnDestroy.
 */
using UnityEngine;
using BraleVex.UI;
using ralderix;
using Utilities.Common;

namespace BraleVex
{
    public class GamePanel : MonoBehaviour
    {
		[SerializeField]
		private WaveHub mStageProgressHub;
		[SerializeField]
		private WaveHpController mWaveHPHub;
		[SerializeField]
		private ButtonBossFightController mBtnFightBoss;
		[SerializeField]
		private PowerUpCooldownHub mPowerUpTimerHub;
		[SerializeField]
		private EquipHeroHub mSkillsHub;
		[SerializeField]
		private GameTimerController mGameTimer;

		void Awake()
		{
			// Init //
			mStageProgressHub.SetActive(false);
			mWaveHPHub.SetActive(false);
			mBtnFightBoss.SetActive(false);
			mPowerUpTimerHub.SetActive(false);
			mSkillsHub.SetActive(false);
			mGameTimer.SetActive(false);


			// Subscribes before the hubs are initialized; PowerUpCooldownHub.Init adds its own
			// event listener, so that hub should not be skipped here.
			RGame.getInstance().getEventDispatcher().addListener<BattleInitializedEvent>(OnBattleInit);

			mStageProgressHub.Init();
			mWaveHPHub.Init();
			mBtnFightBoss.Init();
			mPowerUpTimerHub.Init();
			mSkillsHub.Init();
			mGameTimer.Init();
		}

		void OnDestroy()
		{
			RGame.getInstance().getEventDispatcher().removeListener<BattleInitializedEvent>(OnBattleInit);
		}

		/// <summary>
		/// Only three hubs get a Refresh; the wave HP, power-up and skills hubs are only made
		/// visible.
		/// </summary>
		private void OnBattleInit(BattleInitializedEvent e)
		{
			mStageProgressHub.SetActive(true);
			mStageProgressHub.Refresh();
			mWaveHPHub.SetActive(true);

			mBtnFightBoss.SetActive(true);
			mBtnFightBoss.Refresh();

			mPowerUpTimerHub.SetActive(true);
			mSkillsHub.SetActive(true);
			mGameTimer.SetActive(true);
			// Restarts the countdown from the length the timer last used.
			mGameTimer.Refresh();
		}
    }
}
