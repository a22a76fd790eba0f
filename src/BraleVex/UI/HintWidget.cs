/*
 * Shows a hint message next to a target rectangle, optionally above a layer that blocks other
 * input. A tap on that layer hides the whole widget, message and layer together.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class HintWidget : Widget
    {
        [SerializeField] private RectTransform mMessageBox;
        [SerializeField] private TextMeshProUGUI mTxtMessage;
        [SerializeField] private Button mBtnBlockInput;

        void Start()
        {
            mBtnBlockInput.onClick.AddListener(OnBtnBlockInput_Pressed);
        }

        // Puts the message on the pAlignToTarget side of pTarget (the middle of the widget without a target).
        // pBlockInput: a layer over everything else takes the input, and a tap on it dismisses the hint.
        public void Show(string pMessage, RectTransform pTarget, Alignment pAlignToTarget, bool pBlockInput)
        {
            mTxtMessage.text = pMessage;
            mBtnBlockInput.SetActive(pBlockInput);

            if (pTarget == null)
            {
                mMessageBox.position = transform.position;
                return;
            }

            // side holds the direction from the target. Center, or any value without a case,
            // leaves it zero, which puts the box's position on the target's position.
            Vector2 side = Vector2.zero;
            switch (pAlignToTarget)
            {
                case Alignment.Top: side = new Vector2(0, 1); break;
                case Alignment.Bot: side = new Vector2(0, -1); break;
                case Alignment.Left: side = new Vector2(-1, 0); break;
                case Alignment.Right: side = new Vector2(1, 0); break;
                case Alignment.TopLeft: side = new Vector2(-1, 1); break;
                case Alignment.TopRight: side = new Vector2(1, 1); break;
                case Alignment.BotLeft: side = new Vector2(-1, -1); break;
                case Alignment.BotRight: side = new Vector2(1, -1); break;
            }
            // Half of each size is added, so for two centred rects the facing edges meet. A
            // 200-wide target and a 100-wide box give 150; with Right, the box's centre lies 150
            // to the right of the target's.
            float distanceX = (pTarget.rect.width + mMessageBox.rect.width) / 2f;
            float distanceY = (pTarget.rect.height + mMessageBox.rect.height) / 2f;
            mMessageBox.position = pTarget.position + new Vector3(side.x * distanceX, side.y * distanceY, 0f);
        }

        void OnBtnBlockInput_Pressed()
        {
            gameObject.SetActive(false);
        }
    }
}
