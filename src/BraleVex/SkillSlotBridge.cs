/*
 * Shows or hides the dash transform by passing the flag straight to setVisible.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class SkillSlotBridge : MonoBehaviour
    {
        public Transform dash;

        public void setDash(bool pDash)
        {
            dash.setVisible(pDash);
        }
    }
}
