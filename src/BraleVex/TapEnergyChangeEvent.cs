/*
 * Game event carrying an energy percentage as a float, stored unchanged with no range check.
 */
using ralderix;

namespace BraleVex
{
    public class TapEnergyChangeEvent : GameEvent
    {
        public float energyPercentage;

        public TapEnergyChangeEvent(float pEnergyPercentage)
        {
            energyPercentage = pEnergyPercentage;
        }
    }
}
