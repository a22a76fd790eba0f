/*
 * Shows a cooldown flag for each running power-up. Init creates a pool of flags under this
 * transform and subscribes to ActivePowerUpEvent, so Init must run before power-ups are used. On
 * each event the hub reuses the live flag for the same power-up, or obtains a new one and starts
 * its countdown. Flags return themselves to the pool when their power-up ends.
 */
using UnityEngine;
using UnityEngine.UI;
using ralderix;
using System.Collections.Generic;
using UnityEngine.Events;
using TMPro;

namespace BraleVex
{
    public class PowerUpCooldownHub : MonoBehaviour
    {
        public PowerUpCooldownFlag powerUpCooldownFlagPrefab;

        private Pool<PowerUpCooldownFlag> mPool;

        #region UnityMethods

        private void OnDestroy()
        {
            RGame.getInstance().getEventDispatcher().removeListener<ActivePowerUpEvent>(onPowerUpUsed);
        }

        void onPowerUpUsed(ActivePowerUpEvent pEvent)
        {
            // A flag is matched to the event by the data reference, not by id.
            PowerUpData data = pEvent.powerUpData;
            PowerUpCooldownFlag flag = null;
            List<PowerUpCooldownFlag>
            lst = mPool.getAlives();
            for (int i = 0; i < lst.Count; i++)
            {
                PowerUpCooldownFlag f = lst[i];
                if (f.data == data)
                {
                    flag = f;
                    break;
                }
            }

            // A power-up that already has a live flag gets no second one; that flag keeps reading
            // the same data.
            if (flag == null)
            {
                flag = mPool.obtain();
                flag.data = data;
                flag.refreshUI();
                flag.setVisible(true);
                flag.startEffect();
            }
        }
        #endregion

        internal void Init()
        {
            // Each new flag is created as a child of the hub and keeps a reference to the pool, so
            // it can free itself later.
            mPool = Pool<PowerUpCooldownFlag>.create(delegate (Pool<PowerUpCooldownFlag> pool) {
                PowerUpCooldownFlag flag = powerUpCooldownFlagPrefab.instantiate<PowerUpCooldownFlag>(transform);
                flag.pool = pool;

                return flag;
            });

            RGame.getInstance().getEventDispatcher().addListener<ActivePowerUpEvent>(onPowerUpUsed);
        }
    }
}
