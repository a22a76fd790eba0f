namespace BraleVex
{
    /// <summary>
    /// The healing fairy a healer (pFrom) sends: stays on the healed character while the heal lasts.
    /// </summary>
    public class FxA1Fairy : FxBuffArmor
    {
        /// <summary>
        /// Only pTo sets the place and z-order; FxBuffArmor plays "appear", then loops "idle".
        /// </summary>
        public InGameFx startFx(GameCharacterController pFrom, GameCharacterController pTo)
        {
            return startFxAtTargetPosition(pTo, pTo.getCurrentZOrder(), -1f, true, 10);
        }
    }
}
