/*
 * Lays out one label and value row of a stat table, with backgrounds striped by row index.
 * SetAsTitle turns a row into a centred heading, and a later Init undoes that by showing the value
 * and aligning left again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex
{
    namespace UI
    {
        public class StatLine : MonoBehaviour
        {
            [SerializeField]
            private Image mImgBackground = default;

            [SerializeField]
            private TextMeshProUGUI mTxtLabel = default;

            [SerializeField]
            private TextMeshProUGUI mTxtValue = default;

            [SerializeField]
            private Color mLightColor = default;

            [SerializeField]
            private Color mDarkColor = default;

            /// <summary>
            /// Even indexes get mLightColor and odd ones get mDarkColor, so indexes 0, 1, 2 give
            /// light, dark, light. Returns this so calls can be chained.
            /// </summary>
            public StatLine Init(int pIndex, string pLabel, string pValue = "")
            {
                mImgBackground.color = pIndex % 2 == 0 ? mLightColor : mDarkColor;
                mTxtLabel.text = pLabel;
                mTxtValue.text = pValue;
                mTxtValue.SetActive(true);
                mTxtLabel.alignment = TextAlignmentOptions.TopLeft;
                return this;
            }

            public void SetAsTitle()
            {
                mTxtLabel.alignment = TextAlignmentOptions.Top;
                mTxtValue.SetActive(false);
            }
        }
    }
}
