/*
 * Tracks one equipped ally type and keeps its spawned characters topped up to a capacity measured
 * in slot cost. equipAllies sets the capacity and the ally data. update accumulates time and asks
 * GameManager to spawn whenever capacity is free. onQuantityChanged gives capacity back when a
 * managed character is removed. The cooldown getters expose the same timer for display.
 */
using System.Collections.Generic;

namespace BraleVex
{
    public class AlliesEquipSlot
    {
        /// <summary>
        /// Characters spawned by this slot; mCurrentSlotAlloc holds the sum of their slot costs.
        /// </summary>
        public List<GameCharacterController> mManageList;

        private GameManager mGameManager;
        private CharacterData mAllies;
        private int mSlotIndex;
        private int mCounter;
        private int mCurrentSlotAlloc;
        private int mMaxSlotQuantity;
        private float mSecondsElapsed;
        private bool mJustSwitch;
        private bool mKingSlot;

        public AlliesEquipSlot(int pSlotIndex, GameManager pGameManager, bool pKingSlot)
        {
            mSlotIndex = pSlotIndex;
            mGameManager = pGameManager;
            mManageList = new List<GameCharacterController>();
            mKingSlot = pKingSlot;
        }

        public bool isKingSlot()
        {
            return mKingSlot;
        }

        public int getSlotIndex()
        {
            return mSlotIndex;
        }

        public CharacterData getData()
        {
            return mAllies;
        }

        /// <summary>
        /// Capacity is pMax times the ally's slot cost, and any negative result becomes 1: with the
        /// default pMax of -1 and cost 2, -2 becomes 1; with pMax 3 and cost 2 it is 6. A new game
        /// or an empty slot resets all state. Equipping a different ally mid-game removes the
        /// current characters instead. Equipping the same ally again only changes the capacity.
        /// </summary>
        public void equipAllies(CharacterData pAllies, bool pNewGame, int pMax = -1)
        {
            mMaxSlotQuantity = pMax * (pAllies != null ? pAllies.getSlot() : 1);
            if (mMaxSlotQuantity < 0)
                mMaxSlotQuantity = 1;
            if (pNewGame || mAllies == null)
            {
                mJustSwitch = false;
                mAllies = pAllies;
                // Presetting the timer to capacity times respawn time lets the first update fill
                // the slot at once; for example, capacity 6 and respawn 5 s give 30 s of banked
                // time.
                mSecondsElapsed = mAllies != null ? mMaxSlotQuantity * mAllies.getRespawnTime() : 0;
                mCurrentSlotAlloc = 0;
                mManageList.Clear();
                mCounter = 0;
                return;
            }
            if (mAllies != pAllies)
            {
                // mJustSwitch makes getRespawnTime return 0, so the replacement spawns on the next
                // update with no wait.
                mJustSwitch = true;
                for (int i = 0, lUpto = mManageList.Count; i < lUpto; ++i)
                {
                    GameCharacterController lItem = mManageList[i];
                    lItem.onDeath(null);
                    lItem.transform.position = new UnityEngine.Vector3(10000f, 10000f);
                }
                mSecondsElapsed = 0;
                mAllies = pAllies;
            }
        }

        /// <summary>
        /// True while free capacity still covers one more unit's slot cost; for example, capacity
        /// 6, allocated 4 and cost 2 give 2 &gt;= 2, so true.
        /// </summary>
        public bool needSpawn()
        {
            return mAllies != null && !(mMaxSlotQuantity - mCurrentSlotAlloc < mAllies.getSlot());
        }

        /// <summary>
        /// The countdown is read once per call. After a switch (countdown 0) the loop keeps
        /// spawning in the same frame until capacity is full. Otherwise each full respawn interval
        /// in the accumulated time spawns one unit, and leftover time carries over.
        /// </summary>
        public void update(float pSecondsElapsed)
        {
            if (needSpawn())
            {
                mSecondsElapsed += pSecondsElapsed;
                float lCountDown = getRespawnTime();
                while (mSecondsElapsed >= lCountDown)
                {
                    mSecondsElapsed -= lCountDown;
                    if (needSpawn())
                    {
                        spawnAllies();
                    }
                    if (!needSpawn())
                        break;
                }
            }
        }

        /// <summary>
        /// Only removals count. Returns true when this slot owned the character, and gives back
        /// that character's slot cost so the manager can stop searching. Additions and unknown
        /// characters return false.
        /// </summary>
        public bool onQuantityChanged(GameCharacterController pAllies, bool pAdd)
        {
            if (pAllies != null && !pAdd)
            {
                if (mManageList.Remove(pAllies))
                {
                    mCurrentSlotAlloc -= pAllies.getData().getSlot();
                    return true;
                }
            }
            return false;
        }


        private void spawnAllies()
        {
            // The flag passed to GameManager is false only for the first spawn since mCounter was
            // last reset in equipAllies.
            mManageList.Add(mGameManager.spawnAllies(this, mCounter > 0));
            ++mCounter;
            mCurrentSlotAlloc += mAllies.getSlot();
            mJustSwitch = false;
        }

        private float getRespawnTime()
        {
            return mJustSwitch ? 0 : (mAllies != null ? mAllies.getRespawnTime() : 0);
        }

        /// <summary>
        /// Fraction of the respawn interval already elapsed; for example, 2 s of 5 s gives 0.4.
        /// Returns 1 when nothing needs spawning or when the interval is 0.
        /// </summary>
        public float getCooldownProgress()
        {
            if (needSpawn())
            {
                float lRespawnTime = getRespawnTime();
                return lRespawnTime > 0 ? (mSecondsElapsed / lRespawnTime) : 1;
            }
            return 1;
        }

        /// <summary>
        /// Seconds left until the next spawn, for example 5 - 2 = 3; returns 1 when nothing needs
        /// spawning.
        /// </summary>
        public float getCooldownSeconds()
        {
            if (needSpawn())
            {
                return getRespawnTime() - mSecondsElapsed;
            }
            return 1;
        }

        /// <summary>
        /// Returns the earliest-added character still in the list, or null when none remain.
        /// </summary>
        public GameCharacterController getCharacter()
        {
            if (mManageList.Count > 0)
            {
                return mManageList[0];
            }
            return null;
        }
    }
}
