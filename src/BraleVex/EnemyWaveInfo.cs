namespace BraleVex
{
    /// <summary>How many enemies of one kind a wave spawns.</summary>
    public class EnemyWaveInfo
    {
        public int enemyId;
        public int quantity;
    }
}
