/*
 * Shows the stage number and a wave progress bar. After Init, each WaveChangeEvent updates them,
 * and Refresh pulls the same values from the current game mode.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ralderix;

namespace BraleVex.UI
{
    public class WaveHub : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI mTxtStage;
        [SerializeField] private Image mImgWaveProgress;

        internal void Init()
        {
            RGame.addListener<WaveChangeEvent>(OnWaveChange);
        }

        void OnDestroy()
        {
            RGame.removeListener<WaveChangeEvent>(OnWaveChange);
        }

        internal void Refresh()
        {
            // Reads the current state directly, so the hub is correct without waiting for the next
            // wave event.
            GameModeData gameMode = GameData.getInstance().CurrentGameMode();
            Show(gameMode.getCurrentWave(), gameMode.getCurrentStage());
        }

        private void OnWaveChange(WaveChangeEvent e)
        {
            Show(e.wave, e.stage);
        }

        // The stage, and how far its waves have come (the boss wave fills the bar).
        private void Show(int pWave, int pStage)
        {
            mTxtStage.text = pStage.ToString();
            // The progress depends on the wave alone; the stage only sets the text.
            mImgWaveProgress.fillAmount = LogicGeneral.calcStageProgress(pWave);
        }
    }
}
