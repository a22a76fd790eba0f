/*
 * A card for one battle mode on the gate screen. It shows the gate animation and the enter and
 * info buttons, and for mode 1 a lock message. mMode is -1 until Init. After that, every time the
 * card is enabled it re-reads the unlock state from the arena group, and the buttons forward to
 * the gate panel with this card's mode.
 */
using TMPro;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    public class BattleModeShow : MonoBehaviour
    {

        /// <summary>
        /// -1 marks a card that has not been initialised, so OnEnable skips Refresh until Init sets
        /// a real mode.
        /// </summary>
        int mMode = -1;

        [SerializeField] ExtButton mBtnInfo;
        [SerializeField] ExtButton mBtnEnter;
        [SerializeField] MySkeletonGraphic mGateAnim;
        [SerializeField] TextMeshProUGUI mTxtMessage;

        public ExtButton BtnEnter { get => mBtnEnter;}

        void Start()
		{
            mBtnInfo.onClick.AddListener(BtnInfo_Pressed);
            mBtnEnter.onClick.AddListener(BtnEnter_Pressed);
        }

		private void OnEnable()
		{
			if (mMode != -1)
			{
                Refresh();
            }
            // This runs even before Init. With mMode still -1, no case in the switch matches, so
            // nothing visible changes.
            RefreshAnimation();
        }

        public void Init(int pMode)
        {
            mMode = pMode;
            Refresh();
        }

        void BtnEnter_Pressed()
        {
            MainPanel.instance.BattleGatePanel.ShowModePanel(mMode);
        }

        void BtnInfo_Pressed()
        {
            MainPanel.instance.BattleGatePanel.ShowModeInfo(mMode);
        }

        void RefreshAnimation()
        {
            var lEnabled = GameData.getInstance().arenaGroup.IsModeUnlocked(mMode);

            switch (mMode)
            {
                case 1:
                    mBtnEnter.labelTMP.text = Localization.Get(65).ToUpper();
                    mGateAnim.PlayFromStart(lEnabled? "gate1Avaiable" : "gate1Lock");
                    break;

                case 2:
                // Modes 2 and 3 always play the same animation and message, whatever their unlock
                // state.
                case 3:
                    mTxtMessage.SetActive(true);

                    mGateAnim.PlayFromStart("comingGate");

                    mTxtMessage.text = Localization.Get(167).ToUpper();

                    break;
            }
        }

        void Refresh()
        {
            var lEnabled = GameData.getInstance().arenaGroup.IsModeUnlocked(mMode);
            // The enter button is shown only for an unlocked mode, for every mode.
            mBtnEnter.SetActive(lEnabled);
            if (mMode == 1)
            {
                mTxtMessage.SetActive(false);
                if (!lEnabled)
                {
                    // The lock message appears only when a locking milestone is found. It is
                    // filled with that milestone's stage. If the lookup returns null, the text
                    // stays hidden.
                    var lMilestone = GameData.getInstance().challengeGroup.GetLockFeature(5);
                    if (lMilestone != null)
                    {
                        mTxtMessage.SetActive(true);
                        mTxtMessage.text = string.Format(Localization.Get(61),lMilestone.baseData.stage);

                    }
                }
            }
        }
    }
}
