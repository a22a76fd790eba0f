/*
 * A popup that asks a question from a Message, with a title, text, an optional picture, a yes
 * button, and a no button when a no action is given. InitMessage fills it from the Message and
 * must come before either button is pressed, because both buttons read mMessage. Each answer
 * unlocks and closes the popup, then runs its action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class MessagesPopup : BraleVexBasePanel
    {
        public class Message
        {
            public string title;
            public string content;
            public Sprite repImage;
            public string yesActionLabel;
            public UnityAction yesAction;
            public UnityAction noAction;
            /// <summary>
            /// Left at zero, the popup keeps the size it already has.
            /// </summary>
            public Vector2 popupSize;
            // The player may close the popup (its back button) without answering.
            public bool allowIgnore;
            // Back and the black layer do not close it.
            public bool lockPopup;

            public Message()
            {
            }

            public Message(UnityAction pYesAction, UnityAction pNoAction)
            {
                yesAction = pYesAction;
                noAction = pNoAction;
            }
        }

        [SerializeField] private RectTransform mRectPopup;
        [SerializeField] private TextMeshProUGUI mTxtTitle;
        [SerializeField] private TextMeshProUGUI mTxtContent;
        [SerializeField] private TextMeshProUGUI mTxtYes;
        [SerializeField] private Image mImgRep;
        [SerializeField] private Button mBtnYes;
        [SerializeField] private Button mBtnNo;

        Message mMessage;

        void Start()
        {
            mBtnYes.onClick.AddListener(OnBtnYes_Pressed);
            mBtnNo.onClick.AddListener(OnBtnNo_Pressed);
        }

        /// <summary>
        /// A confirm-only notice: with no noAction only the yes button shows, and the back button
        /// may close it.
        /// </summary>
        public static Message CreateComingSoomMessage()
        {
            return new Message()
            {
                title = Localization.Get(Localization.COMING_SOON),
                content = Localization.Get(Localization.COMING_SOON_INFO),
                yesActionLabel = Localization.Get(Localization.CONFIRM),
                allowIgnore = true
            };
        }

        public void InitMessage(Message pMessage)
        {
            mMessage = pMessage;

            // Without a title, the general message title is shown.
            mTxtTitle.text = pMessage.title ?? Localization.Get(Localization.P_TITLE_MESSAGE);
            mTxtContent.text = pMessage.content;
            // A null label keeps whatever text the yes button had, which may be a label set by an
            // earlier call.
            if (pMessage.yesActionLabel != null)
            {
                mTxtYes.text = pMessage.yesActionLabel;
            }

            mImgRep.SetActive(pMessage.repImage != null);
            mImgRep.sprite = pMessage.repImage;

            if (pMessage.popupSize != Vector2.zero)
            {
                mRectPopup.sizeDelta = pMessage.popupSize;
            }

            mBtnNo.SetActive(pMessage.noAction != null);
            btnBack.SetActive(pMessage.allowIgnore);
            isLock = pMessage.lockPopup;
        }

        void OnBtnYes_Pressed()
        {
            Close(mMessage.yesAction);
        }

        void OnBtnNo_Pressed()
        {
            Close(mMessage.noAction);
        }

        // The popup closes before the answer runs, so the answer may open another panel.
        void Close(UnityAction pAnswer)
        {
            // Clearing isLock first lets an answer close a popup opened with lockPopup.
            isLock = false;
            Back();
            // A null action only closes the popup.
            pAnswer?.Invoke();
        }
    }
}
