/*
 * A panel with a title and a message. BattleGatePanel fills both through Init before pushing it on
 * top.
 */
using TMPro;
using UnityEngine;

namespace BraleVex.UI
{
    public class BasicInfoPopup : BraleVexBasePanel
    {
        [SerializeField] private TextMeshProUGUI mTxtTitle;
        [SerializeField] private TextMeshProUGUI mTxtMessage;

        public void Init(string pTitle, string pMessage)
        {
            mTxtTitle.text = pTitle;
            mTxtMessage.text = pMessage;
        }
    }
}
