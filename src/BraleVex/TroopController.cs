namespace BraleVex
{
    /// <summary>A hero or the king of the player's side, spawned by a slot of AlliesEquipManager.</summary>
    public class TroopController : GameCharacterController
    {
        /// <summary>
        /// The base onKilled is not called; only the slot notification runs here.
        /// </summary>
        protected override void onKilled(GameCharacterController pKiller)
        {
            // the slot counts the troop out and spawns the next one after the respawn time
            getGameManager().getAlliesEquipManager().onAlliesQuantityChanged(this, false);
        }
    }
}
