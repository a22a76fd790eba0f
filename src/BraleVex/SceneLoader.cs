/*
 * Loads and unloads the Home and Game scenes asynchronously, reporting progress and completion
 * through callbacks driven by a coroutine on this component. Home replaces the open scenes, while
 * Game is added on top. A request for a scene already in the wanted state fires both callbacks at
 * once and returns null. Loads start with activation held back, so pAutoActive or the caller
 * decides when the scene goes live.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex
{
    public class SceneLoader : MonoBehaviour
    {
        private const string SCENE_HOME = "Home";
        private const string SCENE_GAME = "Game";

        private static SceneLoader mInstance;

        /// <summary>
        /// Returns the instance registered in Awake, or searches for one when none is registered
        /// yet; gives null if no SceneLoader exists.
        /// </summary>
        public static SceneLoader Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<SceneLoader>();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Keeps the first instance and destroys the GameObject of any later one.
        /// </summary>
        private void Awake()
        {
            if (mInstance == null)
            {
                mInstance = this;
            }
            else if (mInstance != this)
            {
                Destroy(gameObject);
            }
        }

        public AsyncOperation LoadHome(bool pAutoActive, Action<float> pOnProgress, Action pOnComplted)
        {
            return LoadScene(SCENE_HOME, LoadSceneMode.Single, pAutoActive, pOnProgress, pOnComplted);
        }

        public AsyncOperation LoadGame(bool pAutoActive, Action<float> pOnProgress, Action pOnComplted)
        {
            return LoadScene(SCENE_GAME, LoadSceneMode.Additive, pAutoActive, pOnProgress, pOnComplted);
        }

        public AsyncOperation UnloadGame(Action<float> pOnProgress, Action pOnComplted)
        {
            return UnloadScene(SCENE_GAME, pOnProgress, pOnComplted);
        }

        AsyncOperation LoadScene(string pScene, LoadSceneMode pLoadMode, bool pAutoActive, Action<float> pOnProgress, Action pOnComplted)
        {
            if (IsSceneLoaded(pScene))
            {
                pOnProgress.Raise(1);
                pOnComplted.Raise();
                return null;
            }
            AsyncOperation _sceneOperator = SceneManager.LoadSceneAsync(pScene, pLoadMode);
            // Holds the loaded scene back from activating. With pAutoActive false it stays held,
            // and the caller must set allowSceneActivation on the returned operation.
            _sceneOperator.allowSceneActivation = false;
            StartCoroutine(IEProcessOperation(_sceneOperator, pAutoActive , pOnProgress, pOnComplted));
            return _sceneOperator;
        }

        IEnumerator IEProcessOperation(AsyncOperation sceneOperator, bool pAutoActive, Action<float> pOnProgress, Action pOnComplted)
        {
            pOnProgress.Raise(0);
            float _startTime = Time.unscaledTime;
            float _progress = 0;
            do
            {
                // Unity stops a held-back load at 0.9 progress, so dividing by 0.9 maps it onto
                // 0..1. Example: raw 0.45 reports 0.5, and the loop ends at 1 or when the
                // operation is done.
                _progress = Mathf.Clamp01(sceneOperator.progress / 0.9f);
                pOnProgress.Raise(_progress);
                yield return null;
            } while (!sceneOperator.isDone && _progress < 1);

            // Allow scene active when unlocked or _progress full ready to move to next scene
            if (pAutoActive)
            {
                sceneOperator.allowSceneActivation = true;
                while (!sceneOperator.isDone)
                {
                    yield return null;
                }
            }

            // Completion waits until at least one second of unscaled time has passed since the
            // start, so a 0.3 s load waits 0.7 s more.
            float _startProcessTime = Time.unscaledTime - _startTime;
            if (_startProcessTime < 1)
            {
                yield return new WaitForSeconds(1 - _startProcessTime);
            }
            pOnComplted.Raise();
        }

        /// <summary>
        /// Unloads share the same coroutine; they are never held back, so progress runs until
        /// isDone.
        /// </summary>
        AsyncOperation UnloadScene(string pScene, Action<float> pOnProgress, Action pOnComplted)
        {
            if (IsSceneLoaded(pScene) == false)
            {
                pOnProgress.Raise(1);
                pOnComplted.Raise();
                return null;
            }
            AsyncOperation _operator = SceneManager.UnloadSceneAsync(pScene);
            StartCoroutine(IEProcessOperation(_operator, false, pOnProgress, pOnComplted));
            return _operator;
        }

        /// <summary>
        /// Matches by name against every scene the SceneManager currently counts.
        /// </summary>
        bool IsSceneLoaded(string pSceneName)
        {
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                if (SceneManager.GetSceneAt(i).name == pSceneName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
