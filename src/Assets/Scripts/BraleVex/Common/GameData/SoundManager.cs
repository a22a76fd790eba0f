using System.Collections.Generic;

namespace BraleVex
{
    // The game's sounds, by the ids of SoundIDs. There is no audio device: nothing is heard. What would be playing
    // is kept (the music, and the looping sounds, home and battle apart) as far as the player's settings allow it:
    // with FreeData.EnableMusic / EnableSFX off nothing starts, and switching one off stops what plays.
    public partial class SoundManager
    {
        private const int NONE = -1;

        public static SoundManager instance = new SoundManager();

        private int mMusic = NONE;
        private readonly HashSet<int> mLoopingSFXs = new HashSet<int>();
        private readonly HashSet<int> mLoopingBattleSFXs = new HashSet<int>();

        private SoundManager()
        {
            FreeData.onEnableMusic += OnEnableMusic;
            FreeData.onEnableSFX += OnEnableSFX;
        }

        public void PlayMusic(int pMusicId, bool pLoop)
        {
            mMusic = FreeData.EnableMusic && pLoop ? pMusicId : NONE;
        }

        // pBattle: a sound of the battle, stopped by StopAllBattleSFXs. A sound that does not loop ends at once.
        public void PlaySFX(int pSoundId, bool pBattle = false, bool pLoop = false)
        {
            if (pLoop && FreeData.EnableSFX)
            {
                (pBattle ? mLoopingBattleSFXs : mLoopingSFXs).Add(pSoundId);
            }
        }

        public void PlaySFX(ESoundType pSound, bool pBattle, bool pLoop)
        {
            PlaySFX((int)pSound, pBattle, pLoop);
        }

        // A one-shot sound named on a prefab.
        public void PlaySFX(string pSoundName)
        {
        }

        public void StopSFX(int pSoundId, bool pBattle)
        {
            (pBattle ? mLoopingBattleSFXs : mLoopingSFXs).Remove(pSoundId);
        }

        public void StopAllBattleSFXs()
        {
            mLoopingBattleSFXs.Clear();
        }

        private void OnEnableMusic(bool pEnabled)
        {
            if (!pEnabled)
            {
                mMusic = NONE;
            }
        }

        private void OnEnableSFX(bool pEnabled)
        {
            if (!pEnabled)
            {
                mLoopingSFXs.Clear();
                mLoopingBattleSFXs.Clear();
            }
        }
    }
}
