/*
 * Turns a set of rarity chances into bar heights: the chances are scaled to sum to 1, and each
 * bar's preferred height becomes its share of 370.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class CraftingBar : MonoBehaviour
    {
        [SerializeField] LayoutElement[] mRarityBars;
        [SerializeField] float[] mChances;

        float maxHeight = 370f;

        public void Refresh(float[] pChances)
        {
            if (pChances == null)
            {
                // Null falls back to five default weights that already sum to 1.
                pChances = new float[5] { 0.5f, 0.2f, 0.15f, 0.1f, 0.05f };
            }

            // mChances refers to the caller's array, so the normalisation below overwrites the
            // values passed in.
            mChances = pChances;

            var total = 0f;

            for (int i = 0; i < mChances.Length; i++)
            {
                total += mChances[i];
            }

            for (int i = 0; i < mChances.Length; i++)
            {
                // For example, {2, 1, 1} has a total of 4 and becomes 0.5, 0.25, 0.25, which gives
                // heights of 185, 92.5 and 92.5.
                mChances[i] = mChances[i] * 1f / total * 1f;
            }

            for (int i = 0; i < mRarityBars.Length; i++)
            {
                mRarityBars[i].preferredHeight = mChances[i] * maxHeight;
            }
        }

        /// <summary>
        /// Re-runs Refresh on the serialized chances.
        /// </summary>
        public void Test()
        {
            Refresh(mChances);
        }
    }
}
