/*
 * Ties a UI follower to the roulette it tracks, exposing that roulette's controller, its rolling
 * state and a Roll call that passes straight to the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace BraleVex.UI
{
    public class RouletteFollower : UIFollower
    {
        internal RouletteController rouletteController;

        internal bool isRolling => rouletteController.isRolling;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The controller is taken from the followed object on the first enable that finds one
            // and is kept after that.
            if (mNonUIFollower != null && rouletteController == null)
                rouletteController = mNonUIFollower.GetComponent<RouletteController>();
        }

        public void Roll(Action<CasinoRewardDefinition> pOnStop)
        {
            rouletteController.Roll(pOnStop);
        }
    }
}
