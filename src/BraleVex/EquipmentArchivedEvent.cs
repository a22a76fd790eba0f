/*
 * A game event carrying an equipment id, its rarity and a number, all set at construction.
 */
using ralderix;

namespace BraleVex
{
    public class EquipmentArchivedEvent : GameEvent
    {
        public int id;
        public int rarity;
        public int number;

        public EquipmentArchivedEvent(int pId, int pRarity, int pNumber)
        {
            id = pId;
            rarity = pRarity;
            number = pNumber;
        }
    }
}
