/*
 * Shows the frame rate in a text field.
 */
using TMPro;
using UnityEngine;

namespace BraleVex.UI
{
    // Frames per second, counted over each half second of real time.
    public class DisplayFPS : MonoBehaviour
    {
        private const float INTERVAL = 0.5f;

        [SerializeField] private TextMeshProUGUI mTxtFPS;

        private int mFrames;
        private float mTime;

        private void Update()
        {
            mFrames++;
            mTime += Time.unscaledDeltaTime;
            if (mTime >= INTERVAL)
            {
                // The frame count is divided by the seconds it took: 31 frames over 0.51 s give
                // 60.78, shown as 60 FPS. Unscaled time keeps the reading independent of
                // Time.timeScale.
                mTxtFPS.text = Mathf.FloorToInt(mFrames / mTime) + " FPS";
                mFrames = 0;
                mTime = 0;
            }
        }
    }
}
