/*
 * Uses a fixed list of SkinSlotDisplay objects as a pool: an inactive GameObject is a free slot
 * and an active one is in use. Add claims the first free slot, and GetRectFreeSlot and
 * HasFreeSpace look for one without claiming it. Refresh only redraws slots in use. Slots fill in
 * list order, so the row shows skins in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Utilities.Common;

namespace BraleVex
{
    namespace UI
    {
        public class SkinsRow : MonoBehaviour
        {
            public List<SkinSlotDisplay> skinButtons = default;

            /// <summary>
            /// Rebinds the first inactive slot and activates it. Listeners are cleared first so a
            /// reused slot does not keep the callback of a skin it showed before. When every slot
            /// is active the skin is dropped without notice, so callers can check HasFreeSpace
            /// first.
            /// </summary>
            public void Add(SkinData pSkinData, UnityAction pOnSelect)
            {
                for (int i = 0; i < skinButtons.Count; i++)
                {
                    if (!skinButtons[i].gameObject.activeSelf)
                    {
                        skinButtons[i].Init(pSkinData);
                        skinButtons[i].GetSelectButton().onClick.RemoveAllListeners();
                        skinButtons[i].GetSelectButton().onClick.AddListener(pOnSelect);
                        skinButtons[i].SetActive(true);
                        break;
                    }
                }
            }

            /// <summary>
            /// Returns the same slot the next Add would fill, or null when the row is full.
            /// </summary>
            public RectTransform GetRectFreeSlot()
            {
                for (int i = 0; i < skinButtons.Count; i++)
                {
                    if (!skinButtons[i].gameObject.activeSelf)
                    {
                        return skinButtons[i].GetComponent<RectTransform>();
                    }
                }
                return null;
            }

            public void Free()
            {
                skinButtons.Free();
            }

            public void Refresh()
            {
                for (int i = 0; i < skinButtons.Count; i++)
                {
                    if (skinButtons[i].gameObject.activeSelf)
                    {
                        skinButtons[i].Refresh();
                    }
                }
            }

            public bool HasFreeSpace()
            {
                for (int i = 0; i < skinButtons.Count; i++)
                {
                    if (!skinButtons[i].gameObject.activeSelf)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
