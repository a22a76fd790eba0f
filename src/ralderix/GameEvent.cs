namespace ralderix
{
    /// <summary>The base of every event carried by RGame's event bus.</summary>
    public class GameEvent
    {
        // Timed game events, each paired with the currency that counts it (LogicGeneral.GetRelevantCurrency).
        public const int EVENT_BUILDING = 1;
        public const int EVENT_BOOST_ADD_ATTACK_SPEED = 2;
        public const int EVENT_BOOST_ADD_ATTACK_DAMAGE = 3;
        public const int EVENT_BOOST_ADD_GOLD_PERCENT = 4;
        public const int EVENT_BOOST_ADD_SPEED = 5;
    }
}
