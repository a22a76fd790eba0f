using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// The flight of a fired bullet (ProjectileBulletAttackController.fireBullet to ProjectileBulletController.release).
    /// </summary>
    public class RangeBulletInfo
    {
        /// <summary>
        /// Holds only data; none of these fields is checked or derived inside this class.
        /// </summary>
        public Vector3 startPosition;
        public Vector3 velocity;
        public float gravity;
        public float moveTime;
        public float roadHitY;
        public float dz;
        public float tanA;
    }
}
