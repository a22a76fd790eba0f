/*
 * Each frame, after the updates, eases the camera's x toward a point a quarter of the view width
 * to the right of the allied tower. It does this only once that tower exists and is ready; y and z
 * are left untouched. getSize and getRightEdgeX expose the view's size and its right border.
 */
using System;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>The battle camera: keeps the king of the player's side in the left quarter of the view.</summary>
    public class CameraFollower : MonoBehaviour
    {
        private const float FOLLOW_SPEED = 3f;

        public Camera viewCamera;

        private void LateUpdate()
        {
            GameManager gameManager = GameManager.instance;
            GameCharacterController king = gameManager ? gameManager.getMyTower(GameCharacterType.ALLIES) : null;
            if (king && king.isCharacterReady())
            {
                Vector3 position = viewCamera.transform.position;
                float targetX = king.transform.position.x + getSize().x * 0.25f;
                // The camera moves FOLLOW_SPEED times deltaTime of the gap, capped at 1 so a long
                // frame snaps to the target instead of overshooting; for example, a gap of 10 at
                // 60 fps moves 0.5.
                position.x += (targetX - position.x) * Math.Min(1f, FOLLOW_SPEED * Time.deltaTime);
                viewCamera.transform.position = position;
            }
        }

        public Vector2 getSize()
        {
            return viewCamera.getCameraSize();
        }

        public float getRightEdgeX()
        {
            return viewCamera.transform.position.x + getSize().x * 0.5f;
        }
    }
}
