/*
 * A GameEvent carrying the PowerUpData given to its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class ActivePowerUpEvent : GameEvent
    {
        public PowerUpData powerUpData;

        public ActivePowerUpEvent(PowerUpData pPowerUpData)
        {
            powerUpData = pPowerUpData;
        }
    }
}
