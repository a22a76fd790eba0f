/*
 * Holds one AlliesEquipSlot per equip position, plus an extra slot at index 0 that is flagged as
 * the king slot, and passes calls on to those slots. Equipping is routed by slot index. Per-frame
 * time goes to every slot in list order. A removed character is offered to the slots in turn until
 * one of them claims it.
 */
using System.Collections.Generic;

namespace BraleVex
{
    public class AlliesEquipManager
    {
        private List<AlliesEquipSlot> mSlots;

        public AlliesEquipManager(GameManager pGameManager, int pMaxEquip)
        {
            mSlots = new List<AlliesEquipSlot>();
            // Creates pMaxEquip + 1 slots whose indices match their list positions; for example,
            // pMaxEquip 3 gives slots 0 to 3, with only slot 0 being the king slot.
            for (int i = 0; i < pMaxEquip + 1; i++)
            {
                mSlots.Add(new AlliesEquipSlot(i, pGameManager, i == 0));
            }
        }

        public int getMaxAlliesType()
        {
            return mSlots.Count;
        }

        /// <summary>
        /// Linear search that skips empty slots and returns the first slot whose equipped data has
        /// this id, or null when none matches.
        /// </summary>
        public AlliesEquipSlot getSlotForId(int pAlliesId)
        {
            int lCount = mSlots.Count;
            for (int i = 0; i < lCount; i++)
            {
                AlliesEquipSlot lSlot = mSlots[i];
                if (lSlot.getData() != null)
                {
                    if (lSlot.getData().getId() == pAlliesId)
                    {
                        return lSlot;
                    }
                }
            }
            return null;
        }

        public AlliesEquipSlot getSlotByIndex(int pIndex)
        {
            return mSlots[pIndex];
        }

        /// <summary>
        /// Does nothing when no slot has this index; otherwise it stops at the first match, since
        /// the indices are unique.
        /// </summary>
        public void equipAllies(int pIndex, CharacterData pAllies, bool pNewGame, int pMax = -1)
        {
            int lCount = mSlots.Count;
            for (int i = 0; i < lCount; i++)
            {
                AlliesEquipSlot lSlot = mSlots[i];
                if (lSlot.getSlotIndex() == pIndex)
                {
                    lSlot.equipAllies(pAllies, pNewGame, pMax);
                    break;
                }
            }
        }

        public void update(float pSecondsElapsed)
        {
            for (int i = 0; i < mSlots.Count; i++)
            {
                mSlots[i].update(pSecondsElapsed);
            }
        }

        /// <summary>
        /// Stops at the first slot that reports owning the character, so a character is removed
        /// from at most one slot.
        /// </summary>
        public void onAlliesQuantityChanged(GameCharacterController pAllies, bool pAdd)
        {
            for (int i = 0; i < mSlots.Count; i++)
            {
                if (mSlots[i].onQuantityChanged(pAllies, pAdd))
                {
                    break;
                }
            }
        }


    }
}
