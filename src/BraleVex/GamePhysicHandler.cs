/*
 * Steps the base physics every fixed frame at the current game speed, so simulated motion scales
 * with it.
 */
using System;
using UnityEngine;
using Utilities.Components;
using ralderix;
using Random = UnityEngine.Random;

namespace BraleVex
{
    public class GamePhysicHandler : PhysicHandler
    {
        protected override void FixedUpdate()
        {
            UpdatePhysic(GameProperties.getInstance().getGameSpeed());
        }
    }
}
