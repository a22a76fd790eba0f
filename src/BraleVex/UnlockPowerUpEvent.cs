/*
 * Event carrying the power-up that was just unlocked.
 */
using ralderix;

namespace BraleVex
{
    public class UnlockPowerUpEvent : GameEvent
    {
        public PowerUpData powerUpData;

        public UnlockPowerUpEvent(PowerUpData pPowerUpData)
        {
            powerUpData = pPowerUpData;
        }
    }
}
