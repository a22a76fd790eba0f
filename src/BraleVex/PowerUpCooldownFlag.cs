/*
 * Shows a pooled icon and countdown for one running power-up. startEffect starts a coroutine that
 * redraws the time left every half second. Once the power-up stops running, the flag returns
 * itself to its pool and hides. Disabling the object stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using ralderix;
using Utilities.Common;
using TMPro;
using UnityEngine.UI;

namespace BraleVex
{
    public class PowerUpCooldownFlag : MonoBehaviour
	{
		/// <summary>
		/// Shared by every flag, so the wait object is not created again on each tick.
		/// </summary>
		private static readonly WaitForSeconds WAIT_INTERVAL = new WaitForSeconds(0.5f);
		public Image icon;
        public TextMeshProUGUI tTimer;

        /// <summary>
        /// The power-up this flag tracks; set by the hub before refreshUI and startEffect.
        /// </summary>
        public PowerUpData data { get; set; }
        public Pool<PowerUpCooldownFlag> pool { get; set; }

        public void refreshUI()
        {
            icon.setSprite(GeneralSetting.instance.GetPowerUpSmallIcon(data.getId()));
        }

        public void startEffect()
        {
            StartCoroutine(IEUpdate());
        }

		private void OnDisable()
		{
			StopAllCoroutines();
		}

		private IEnumerator IEUpdate()
        {
            var updateInterval = WAIT_INTERVAL;
            while (true)
            {
                Refresh();
                yield return updateInterval;
            }
        }

        protected void Refresh()
        {
            if (data != null && data.IsRunning())
            {
                tTimer.setText(TimeHelper.FormatHMs(data.SecondsRemain, false));
                return;
            }

            // Frees itself to the owning pool so the hub can reuse it for the next power-up.
            if (pool != null)
            {
                pool.free(this);
            }

            UIHelper.setVisible(this, false);
        }
    }
}
