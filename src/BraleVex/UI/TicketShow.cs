/*
 * Init sets the battle mode and shows that mode's ticket total. While enabled, the component
 * listens for ticket changes and refreshes only for its own mode. Enabling it again refreshes once
 * a mode has been set. The button opens the ticket popup for the mode.
 */
using ralderix;
using TMPro;
using UnityEngine;

namespace BraleVex.UI
{
    // The tickets the player has for a battle mode, kept up to date as they are paid or come back.
    public class TicketShow : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI mTxtTicket;
        [SerializeField] private ExtButton mBtnTicket;

        /// <summary>
        /// -1 means no mode yet; OnEnable skips the refresh until Init has set one.
        /// </summary>
        private int mMode = -1;

        private void Start()
        {
            // The lambda reads mMode when pressed, so it uses the mode from the latest Init.
            mBtnTicket.onClick.AddListener(() => MainPanel.instance.ShowBattleTicketPopup(mMode));
        }

        private void OnEnable()
        {
            RGame.addListener<TicketChangedEvent>(OnTicketChanged);
            if (mMode >= 0)
            {
                Refresh();
            }
        }

        private void OnDisable()
        {
            RGame.removeListener<TicketChangedEvent>(OnTicketChanged);
        }

        public void Init(int pMode)
        {
            mMode = pMode;
            Refresh();
        }

        private void OnTicketChanged(TicketChangedEvent e)
        {
            if (e.mode == mMode)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            mTxtTicket.text = GameData.getInstance().arenaGroup.GetTotalTicket(mMode).ToString();
        }
    }
}
