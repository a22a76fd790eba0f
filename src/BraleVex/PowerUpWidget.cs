/*
 * Shows a popup with one use button per power-up in the current game mode, taken from a pool
 * seeded with the button prefab in the scene. Each time it is enabled it builds the pool once,
 * rebuilds the buttons, and moves the main panel canvas just above the HUD, putting the sorting
 * order back when disabled. Clicks outside the widget close it unless another top panel is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using BraleVex.UI;
using ralderix;
using Utilities.Common;


namespace BraleVex
{
    public class PowerUpWidget : Widget
    {
		public Button btnClose;
		public UsePowerUpButton usePowerUpButtonPrefab;

        private Pool<UsePowerUpButton> mPool;
        private bool mInit;
		/// <summary>
		/// Sorting order of the main panel before this widget raised it, restored in OnDisable.
		/// </summary>
		private int mLastSortingOrder;

        private void OnEnable()
        {
            init();
			refreshUI();

			mLastSortingOrder = MainPanel.instance.canvas.sortingOrder;
			MainPanel.instance.canvas.sortingOrder = UIControlHUD.instance.GetComponent<Canvas>().sortingOrder + 1;
		}

		private void OnDisable()
		{
			MainPanel.instance.canvas.sortingOrder = mLastSortingOrder;
		}

		private void init()
        {
            if (mInit)
            {
                return;
            }
            mInit = true;

            // New buttons are created as siblings of the prefab, so they appear in the same
            // layout.
            mPool = Pool<UsePowerUpButton>
                .create(delegate (Pool<UsePowerUpButton> p)
                {
                    return usePowerUpButtonPrefab.instantiate<UsePowerUpButton>(usePowerUpButtonPrefab.transform.parent);
                });

            // Registers the prefab instance as alive so the pool treats it as one of its buttons.
            mPool.getAlives().Add(usePowerUpButtonPrefab);
            // Free and obtain hide and show the buttons, so pooled buttons are not visible until
            // refreshUI assigns them.
            mPool.setOnFreeListener(delegate (Pool<UsePowerUpButton> p, UsePowerUpButton t)
            {
                t.setVisible(false);
            }).setOnObtainListener(delegate (Pool<UsePowerUpButton> p, UsePowerUpButton t)
              {
                  t.setVisible(true);
              });

            btnClose.onClick.AddListener(OnBtnClose_Pressed);
        }

        private void OnBtnClose_Pressed()
        {
			MainPanel.instance.HidePowerUpWidget();
        }

        private void refreshUI()
        {
            // Frees every button before rebuilding, so the count always matches the mode's
            // power-ups.
            mPool.freeAll();
            GameModeData mode = GameData.getInstance().CurrentGameMode();
            int total = mode.getTotalPowerUps();
            for (int i = 0; i < total; i++)
            {
                UsePowerUpButton button = mPool.obtain();
                button.setData(mode.getPowerUpByIndex(i));
                button.SetActive(true);
            }
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 clickPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
				clickPoint.z = 10f;
                Vector3 coord = Camera.main.ScreenToWorldPoint(clickPoint);

                // The click is turned into a world point 10 units from the camera before the
                // rectangle test, and a click outside the widget closes it.
                if (!RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), coord))
                {
					// Only closes when no top panel is open, so clicks in a popup shown above it
					// do not close the widget.
					if (MainPanel.instance.topPanel == null)
					{
						OnBtnClose_Pressed();
					}
                }
            }
        }

        /// <summary>
        /// Returns the first live button whose power-up is unlocked, in pool order, or null if
        /// there is none.
        /// </summary>
        public UsePowerUpButton GetUnlockedPowerUpSlot()
        {
            List<UsePowerUpButton> list = mPool.getAlives();
            foreach (UsePowerUpButton b in list)
            {
                if (b != null && b.Data.Unlocked)
                    return b;
            }

            return null;
        }
    }
}
