// Stand-in for the Unity engine: scene loading, the Addressables catalog and the ad service. The
// ad service plays nothing: an ad shown finishes on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Clear() => sceneLoaded = null;
        internal static void Loaded(string name) => Player.Run(() => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single));

        // The scene loads at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            Player.nextFrame.Add(() => Player.Load(sceneName));
        }

        // Progress reaches 0.9 and waits while allowSceneActivation is false.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            Player.loading.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public enum MergeMode
        {
            None,
            UseFirst,
            Union,
            Intersection,
        }

        // Calls back once for each asset carrying one of the keys, on the next frame.
        public static void LoadAssetsAsync<T>(IEnumerable keys, Action<T> callback, MergeMode mode)
        {
            List<string> labels = keys.Cast<string>().ToList();
            Player.nextFrame.Add(() =>
            {
                if (callback.Target is Object owner && owner == null)
                {
                    return;
                }
                foreach (T asset in Player.catalog.Where(a => labels.Contains(a.label)).Select(a => a.asset).Distinct().OfType<T>())
                {
                    Player.Run(() => callback(asset));
                }
            });
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        static readonly List<IUnityAdsListener> _listeners = new List<IUnityAdsListener>();

        public static bool isShowing { get; private set; }

        internal static void Clear()
        {
            _listeners.Clear();
            isShowing = false;
        }

        /// <summary>
        /// Gives true for any placement in this stub, unlike Unity Ads, which reports whether an ad
        /// is loaded.
        /// </summary>
        public static bool IsReady(string placementId) => true;

        public static void AddListener(IUnityAdsListener listener) => _listeners.Add(listener);

        public static void RemoveListener(IUnityAdsListener listener) => _listeners.Remove(listener);

        /// <summary>
        /// The result is always Finished here, never Skipped or Failed.
        /// </summary>
        public static void Show(string placementId)
        {
            isShowing = true;
            Player.nextFrame.Add(() =>
            {
                // A copy: listeners remove themselves.
                foreach (IUnityAdsListener listener in _listeners.ToList())
                {
                    Player.Run(() =>
                    {
                        listener.OnUnityAdsDidStart(placementId);
                        listener.OnUnityAdsDidFinish(placementId, ShowResult.Finished);
                    });
                }
                isShowing = false;
            });
        }
    }
}
