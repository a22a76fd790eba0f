// Stand-in for UnityEngine.SceneManagement (Unity engine): the list of loaded scenes. Scenes are engine
// content and hold no objects here: loading one only names it in the list. The first scene is "Home" (the
// game's SceneLoader.SCENE_HOME). An AsyncOperation reaches 0.9 on the next frame and completes on the first
// frame where allowSceneActivation is true, as Unity's do.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation
    {
        private bool mAllowSceneActivation = true;
        private Action mFinish;
        internal int mStartFrame;

        internal AsyncOperation(Action pFinish)
        {
            mFinish = pFinish;
            mStartFrame = Time.frameCount;
        }

        public bool isDone { get; private set; }
        public float progress { get; private set; }

        public bool allowSceneActivation
        {
            get { return mAllowSceneActivation; }
            set { mAllowSceneActivation = value; }
        }

        // Once per frame; true when done.
        internal bool Tick()
        {
            if (Time.frameCount <= mStartFrame)
            {
                return false;
            }
            if (!mAllowSceneActivation)
            {
                progress = 0.9f;
                return false;
            }
            progress = 1f;
            isDone = true;
            mFinish();
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly string mName;

        internal Scene(string pName)
        {
            mName = pName;
        }

        public string name
        {
            get { return mName; }
        }
    }

    public static class SceneManager
    {
        private const string FIRST_SCENE = "Home";
        private static readonly List<string> sScenes = new List<string> { FIRST_SCENE };
        private static readonly List<AsyncOperation> sOperations = new List<AsyncOperation>();

        public static int sceneCount
        {
            get { return sScenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= sScenes.Count)
            {
                throw new ArgumentException("Index out of range: " + index);
            }
            return new Scene(sScenes[index]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // This stub accepts any scene name and adds it to the list. Unity logs an error and
            // returns null when the scene is not in the build settings.
            return Queue(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    sScenes.Clear();
                }
                sScenes.Add(sceneName);
            });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!sScenes.Contains(sceneName) || sScenes.Count == 1)
            {
                Debug.LogError("Scene '" + sceneName + "' can't be unloaded");
                return null;
            }
            return Queue(() => sScenes.Remove(sceneName));
        }

        private static AsyncOperation Queue(Action pFinish)
        {
            AsyncOperation tOperation = new AsyncOperation(pFinish);
            sOperations.Add(tOperation);
            return tOperation;
        }

        internal static void Tick()
        {
            foreach (AsyncOperation tOperation in sOperations.ToArray())
            {
                if (tOperation.Tick())
                {
                    sOperations.Remove(tOperation);
                }
            }
        }

        internal static void Reset()
        {
            sScenes.Clear();
            sScenes.Add(FIRST_SCENE);
            sOperations.Clear();
        }
    }
}
