using UnityEngine;

namespace BraleVex.UI
{
    // A floating widget over the panels (hint, power-ups), drawn on a canvas of its own so that MainPanel can
    // raise it above the top panel.
    public class Widget : MonoBehaviour
    {
        private Canvas mCanvas;

        /// <summary>
        /// Resolved lazily. An existing Canvas is reused and one is added only when none is
        /// present, so this never returns null and never adds a second Canvas.
        /// </summary>
        public Canvas Canvas
        {
            get
            {
                if (mCanvas == null)
                {
                    mCanvas = GetComponent<Canvas>();
                    if (mCanvas == null)
                    {
                        mCanvas = gameObject.AddComponent<Canvas>();
                    }
                }
                return mCanvas;
            }
        }
    }
}
