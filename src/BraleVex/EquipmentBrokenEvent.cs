/*
 * A game event holding three parallel int lists: gear ids, rarities and break numbers. It keeps
 * the caller's lists, so later changes to them show through.
 */
using System.Collections.Generic;
using ralderix;

namespace BraleVex
{
    public class EquipmentBrokenEvent : GameEvent
    {
        public List<int> gearIds;
        public List<int> rarities;
        public List<int> breakNumbers;

        public EquipmentBrokenEvent(List<int> pGearIds, List<int> pRarities, List<int> pBreakNumbers)
        {
            gearIds = pGearIds;
            rarities = pRarities;
            breakNumbers = pBreakNumbers;
        }
    }
}
