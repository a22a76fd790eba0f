/*
 * Sets the game camera's orthographic size once on Awake from the screen aspect: screens up to
 * 16:9 keep a visible width of 19.2 units, and wider screens keep a fixed size of 5.4.
 */
using UnityEngine;

namespace BraleVex
{
    public class GameResolutionManager : MonoBehaviour
    {
        public Camera gameCamera;

        void Awake()
        {
            float width = Screen.width;
            float height = Screen.height;

            float screenAspect = width * 1f / height;
            float milestoneAspect = 1.7777778f;

            Debug.Log("screenAspect " + screenAspect + " milestoneAspect " + milestoneAspect);

             if (screenAspect <= milestoneAspect )
            {
                // Visible width is 2 × size × aspect. On a 4:3 screen (aspect 1.333), size = 19.2
                // / 2.667 = 7.2, and the width is 19.2. At exactly 16:9 this gives 5.4, which
                // matches the other branch.
                gameCamera.orthographicSize = 19.2f / (2f * screenAspect);
            }
            else
            {
                gameCamera.orthographicSize = 5.4f;
            }
        }
    }
}
