/*
 * Drives the boss health bar in battle. Init subscribes to three RGame events and hides the bar,
 * and OnDestroy unsubscribes. A wave change resets the bar to full and shows it only on a boss
 * wave. Hits on the boss set the fill, and the boss's death empties and hides the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using ralderix;

namespace BraleVex.UI
{
    public class WaveHpController : MonoBehaviour
    {
        [SerializeField] private GameObject mBossHp;
        [SerializeField] private Image mImgHp;

        internal void Init()
        {
            RGame.addListener<WaveChangeEvent>(OnWaveChange);
            RGame.addListener<GameCharacterGetHit>(OnCharacterGetHit);
            RGame.addListener<GameCharacterDeath>(OnCharacterDeath);
            mBossHp.SetActive(false);
        }

        void OnDestroy()
        {
            RGame.removeListener<WaveChangeEvent>(OnWaveChange);
            RGame.removeListener<GameCharacterGetHit>(OnCharacterGetHit);
            RGame.removeListener<GameCharacterDeath>(OnCharacterDeath);
        }

        // The boss's bar shows, full, on a wave that brings the boss.
        private void OnWaveChange(WaveChangeEvent e)
        {
            mImgHp.fillAmount = 1f;
            // Both the event's hasBoss flag and LogicGeneral.isBossWave must hold for the bar to
            // show.
            mBossHp.SetActive(e.hasBoss && LogicGeneral.isBossWave(e.wave));
        }

        private void OnCharacterGetHit(GameCharacterGetHit e)
        {
            // Hits on characters that are not the boss are ignored.
            if (e.character.getData().isBoss())
            {
                // The percentage runs 0–100, so 35 becomes a fill of 0.35.
                mImgHp.fillAmount = e.character.getHealthController().getHpPercentage() / 100f;
            }
        }

        private void OnCharacterDeath(GameCharacterDeath e)
        {
            if (e.character.getData().isBoss())
            {
                mImgHp.fillAmount = 0f;
                mBossHp.SetActive(false);
            }
        }
    }
}
