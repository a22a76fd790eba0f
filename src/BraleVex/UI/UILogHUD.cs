/*
 * Keeps the FPS display shown or hidden to match DevSetting.ShowFPS, checking the setting again
 * every frame.
 */
using UnityEngine;

namespace BraleVex.UI
{
    public class UILogHUD : MonoBehaviour
    {
        public DisplayFPS displayFPS;
        private void Start()
        {
            displayFPS.gameObject.SetActive(DevSetting.ShowFPS);
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Checking every frame lets the setting change at runtime without extra notification.
        /// </summary>
        private void Update()
        {
            this.displayFPS.gameObject.SetActive(DevSetting.ShowFPS);
        }
    }
}
