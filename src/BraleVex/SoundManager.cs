using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    // The game's sounds, by the ids of SoundIDs (clips named by their ids in Resources/Music and Resources/Sounds),
    // played on audio sources of an object of its own as far as the player's settings allow it: the music only
    // while FreeData.EnableMusic is on (switching it off stops it, on plays it again), a sound only while
    // EnableSFX is on (switching it off mutes the looping sounds, kept home and battle apart until they stop).
    public partial class SoundManager
    {
        /// <summary>
        /// Created when the type is first used. It subscribes to FreeData for the rest of the run.
        /// </summary>
        public static SoundManager instance = new SoundManager();

        private GameObject mSources;
        private AudioSource mMusic;
        private AudioSource mSFX;
        private readonly Dictionary<int, AudioSource> mLoopingSFXs = new Dictionary<int, AudioSource>();
        private readonly Dictionary<int, AudioSource> mLoopingBattleSFXs = new Dictionary<int, AudioSource>();

        private SoundManager()
        {
            FreeData.onEnableMusic += OnEnableMusic;
            FreeData.onEnableSFX += OnEnableSFX;
        }

        public void PlayMusic(int pMusicId, bool pLoop)
        {
            // Unity's bool test treats a destroyed source as false, so a destroyed source is
            // replaced instead of used.
            mMusic = mMusic ? mMusic : NewSource();
            mMusic.clip = Resources.Load<AudioClip>("Music/" + pMusicId);
            mMusic.loop = pLoop;
            // Follows the current setting: with music off the clip is loaded but stays silent
            // until music is switched on.
            OnEnableMusic(FreeData.EnableMusic);
        }

        // pBattle: a sound of the battle, stopped by StopAllBattleSFXs.
        public void PlaySFX(int pSoundId, bool pBattle = false, bool pLoop = false)
        {
            if (!pLoop)
            {
                // One-shots ignore pBattle and are never tracked, so StopAllBattleSFXs cannot stop
                // them.
                PlaySFX(pSoundId.ToString());
            }
            else if (FreeData.EnableSFX)
            {
                // A loop asked for while sounds are off is not started, and switching sounds on
                // later does not start it. There is one source per id in each list; replaying an
                // id restarts it from the beginning.
                Dictionary<int, AudioSource> tLoops = pBattle ? mLoopingBattleSFXs : mLoopingSFXs;
                AudioSource tLoop;
                if (!tLoops.TryGetValue(pSoundId, out tLoop) || !tLoop)
                {
                    tLoops[pSoundId] = tLoop = NewSource();
                }
                tLoop.clip = Resources.Load<AudioClip>("Sounds/" + pSoundId);
                tLoop.loop = true;
                tLoop.Play();
            }
        }

        public void PlaySFX(ESoundType pSound, bool pBattle, bool pLoop)
        {
            PlaySFX((int)pSound, pBattle, pLoop);
        }

        // A one-shot sound named on a prefab.
        public void PlaySFX(string pSoundName)
        {
            if (FreeData.EnableSFX)
            {
                mSFX = mSFX ? mSFX : NewSource();
                mSFX.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + pSoundName));
            }
        }

        public void StopSFX(int pSoundId, bool pBattle)
        {
            AudioSource tLoop;
            if ((pBattle ? mLoopingBattleSFXs : mLoopingSFXs).TryGetValue(pSoundId, out tLoop) && tLoop)
            {
                // The source is kept in the list for reuse by the next PlaySFX of this id.
                tLoop.Stop();
            }
        }

        public void StopAllBattleSFXs()
        {
            foreach (AudioSource tLoop in mLoopingBattleSFXs.Values)
            {
                if (tLoop) tLoop.Stop();
            }
        }

        private void OnEnableMusic(bool pEnabled)
        {
            if (mMusic && pEnabled)
            {
                mMusic.Play();
            }
            else if (mMusic)
            {
                mMusic.Stop();
            }
        }

        private void OnEnableSFX(bool pEnabled)
        {
            // Looping sounds are muted rather than stopped, so they keep playing silently and are
            // heard again when sounds are switched on.
            foreach (Dictionary<int, AudioSource> tLoops in new[] { mLoopingSFXs, mLoopingBattleSFXs })
            {
                foreach (AudioSource tLoop in tLoops.Values)
                {
                    if (tLoop) tLoop.mute = !pEnabled;
                }
            }
        }

        // The sources' object; a new run (no object of the last one is left) makes it again.
        private AudioSource NewSource()
        {
            // Every source sits on one shared object.
            mSources = mSources ? mSources : new GameObject("SoundManager");
            return mSources.AddComponent<AudioSource>();
        }
    }
}
