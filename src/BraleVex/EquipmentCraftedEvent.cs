/*
 * A game event that carries one blacksmith CraftResult, set at construction.
 */
using ralderix;

namespace BraleVex
{
    public class EquipmentCraftedEvent : GameEvent
    {
        public BuildingBlacksmithData.CraftResult result;

        public EquipmentCraftedEvent(BuildingBlacksmithData.CraftResult pResult)
        {
            result = pResult;
        }
    }
}
