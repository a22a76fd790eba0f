namespace BraleVex
{
    // The game's sounds, by the ids of SoundIDs. There is no audio device: nothing is heard, and nothing reads
    // what would be playing, so nothing of it is kept.
    public partial class SoundManager
    {
        public static SoundManager instance = new SoundManager();

        private SoundManager()
        {
        }

        public void PlayMusic(int pMusicId, bool pLoop)
        {
        }

        public void PlaySFX(int pSoundId, bool pBattle = false, bool pLoop = false)
        {
        }

        public void PlaySFX(ESoundType pSound, bool pBattle, bool pLoop)
        {
        }

        // A one-shot sound named on a prefab.
        public void PlaySFX(string pSoundName)
        {
        }

        public void StopSFX(int pSoundId, bool pBattle)
        {
        }

        public void StopAllBattleSFXs()
        {
        }
    }
}
