/*
 * Holds a fixed list of slot displays, where a slot counts as used when its GameObject is active
 * and free when inactive. Every method derives its answer from that flag. The panel fills rows
 * with HasFreeSpace and Add and reads them back with GetUsedSpaces.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ArtifactRow : MonoBehaviour
    {
        public List<ArtifactSlotDisplay> artifactSlots = new List<ArtifactSlotDisplay>();

        /// <summary>
        /// Sets up the first inactive slot and then activates it. If no slot is free, the call does
        /// nothing, so callers check HasFreeSpace first.
        /// </summary>
        public void Add(bool pIsMythSlot, bool pBuyableSlot, ArtifactData pArtifactData)
        {
            for (int i = 0; i < this.artifactSlots.Count; i++)
            {
                if (!this.artifactSlots[i].gameObject.activeSelf)
                {
                    this.artifactSlots[i].Init(pIsMythSlot, pBuyableSlot, pArtifactData, this);
                    this.artifactSlots[i].SetActive(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null when every slot is active.
        /// </summary>
        public RectTransform GetFreeSpace()
        {
            for (int i = 0; i < this.artifactSlots.Count; i++)
            {
                if (!this.artifactSlots[i].gameObject.activeSelf)
                {
                    return this.artifactSlots[i].GetComponent<RectTransform>();
                }
            }
            return null;
        }

        public void Free()
        {
            this.artifactSlots.Free();
        }

        public void Refresh()
        {
            for (int i = 0; i < this.artifactSlots.Count; i++)
            {
                if (this.artifactSlots[i].gameObject.activeSelf)
                {
                    this.artifactSlots[i].Refresh();
                }
            }
        }

        public bool HasFreeSpace()
        {
            for (int i = 0; i < this.artifactSlots.Count; i++)
            {
                if (!this.artifactSlots[i].gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new list on each call, in list order, so callers can count or iterate it
        /// without touching artifactSlots.
        /// </summary>
        public List<ArtifactSlotDisplay> GetUsedSpaces()
        {
            List<ArtifactSlotDisplay> spaces = new List<ArtifactSlotDisplay>();
            for (int i = 0; i < this.artifactSlots.Count; i++)
            {
                if (this.artifactSlots[i].gameObject.activeSelf)
                {
                    spaces.Add(this.artifactSlots[i]);
                }
            }
            return spaces;
        }
    }
}
