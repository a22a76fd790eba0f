/*
 * Holds the particle effect that UIFXManager pools, spawns and plays.
 */
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    public class UIFXParticle : MonoBehaviour
    {
        public CustomParticleFX fx;
    }
}
