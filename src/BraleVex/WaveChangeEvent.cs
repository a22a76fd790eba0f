/*
 * Game event carrying wave and stage numbers plus jump-stage and boss flags, all copied unchanged
 * into public fields.
 */
using ralderix;

namespace BraleVex
{
    public class WaveChangeEvent : GameEvent
    {
        public int wave, stage;
        public bool jumpStage, hasBoss;

        public WaveChangeEvent(int pWave, int pStage, bool pJumpStage, bool pHasBoss)
        {
            wave = pWave;
            stage = pStage;
            jumpStage = pJumpStage;
            hasBoss = pHasBoss;
        }
    }
}
