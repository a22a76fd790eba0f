/*
 * Plays a projectile's fly, ground-hit and target-hit sounds by the names set in the inspector;
 * each play method does nothing when its name is null, empty or "NONE", and otherwise hands the
 * name to SoundManager.instance.PlaySFX.
 */
using UnityEngine;

namespace BraleVex
{
    public class ProjectileSound : MonoBehaviour
    {
        public string flySFX;
        public string hitGroundSFX;
        public string hitSFX;

        internal void PlayFlySFX()
        {
            if (string.IsNullOrEmpty(flySFX) || flySFX == "NONE") return;
            SoundManager.instance.PlaySFX(flySFX);
        }

        internal void PlayHitGroundSFX()
        {
            if (string.IsNullOrEmpty(hitGroundSFX) || hitGroundSFX == "NONE") return;
            SoundManager.instance.PlaySFX(hitGroundSFX);
        }

        internal void PlayHitSFX()
        {
            if (string.IsNullOrEmpty(hitSFX) || hitSFX == "NONE") return;
            SoundManager.instance.PlaySFX(hitSFX);
        }
    }
}
