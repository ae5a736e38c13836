/*
 * Keeps a table of known DLC bundles, built from the dlcConfig resource, and answers where each
 * bundle lives on disk, where to download it from, and whether it is downloaded or loaded.
 * Settings arrive through CopyParams, and Init builds the table, from Start or OnEnable depending
 * on initMode. LoadSceneFromDLC first loads the bundle if needed, then loads the bundle's first
 * scene. While that scene loads, Update passes its progress to the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DLCSystem
{
    public class DLCManager : Singleton<DLCManager>
    {
        private string dlcUrl;
        private string projectName;
        private string dlcDir;

        /// <summary>
        /// Keyed by the config entry name. This is the same key the UI components pass in as
        /// bundleName.
        /// </summary>
        private Dictionary<string, DLCContent> dlcContent = new Dictionary<string, DLCContent>();

        private AsyncOperation asyncLoader;
        /// <summary>
        /// Kept from the latest LoadSceneFromDLC call and invoked by Update only while asyncLoader
        /// is set.
        /// </summary>
        private Action<float> progressAction;

        private bool isDebug = true;
        private InitMode initMode = InitMode.On_Start;

        /// <summary>
        /// Start and OnEnable read initMode, so these values have to be copied in before those run
        /// in order to take effect.
        /// </summary>
        public void CopyParams(string dlcUrl, string projectName, InitMode initMode, bool isDebug)
        {
            this.dlcUrl = dlcUrl;
            this.projectName = projectName;
            this.initMode = initMode;
            this.isDebug = isDebug;
        }

        private void Awake()
        {
            Debug.Log(nameof(DLCManager) + " start");
            // Keeps the manager alive when LoadSceneFromDLC replaces the current scene.
            DontDestroyOnLoad(gameObject);
        }

        // Start is called before the first frame update
        void Start()
        {
            if (initMode == InitMode.On_Start)
            {
                Init();
            }
        }

        void OnEnable()
        {
            if (initMode == InitMode.ON_Enable)
            {
                Init();
            }
        }

        /// <summary>
        /// Each bundle's path is persistentDataPath/dlc/&lt;name&gt;. The table is cleared and
        /// rebuilt only when the config is found. A duplicate name in the list makes Dictionary.Add
        /// throw partway through the loop.
        /// </summary>
        public void Init()
        {
            Debug.Log(nameof(DLCManager) + " start");
            dlcDir = Path.Combine(Application.persistentDataPath, "dlc");
            var dlcConfig = Resources.Load<DLCConfig>("dlcConfig");
            if (dlcConfig != null)
            {
                dlcContent.Clear();

                foreach (var config in dlcConfig.dlcList)
                {
                    var path = Path.Combine(dlcDir, config.name);
                    var content = new DLCContent(config.name, path);
                    dlcContent.Add(config.name, content);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (asyncLoader != null && progressAction != null)
            {
                progressAction(asyncLoader.progress);
            }
        }

        public DLCContent FoundDLC(string bundleName)
        {
            if (dlcContent.TryGetValue(bundleName, out var content))
            {
                return content;
            }

            return null;
        }

        public bool IsDLCDownloaded(string bundleName)
        {
            var dlcContent = FoundDLC(bundleName);
            return dlcContent != null && dlcContent.IsDownloaded;
        }

        public bool IsDLCLoaded(string bundleName)
        {
            var dlcContent = FoundDLC(bundleName);
            return dlcContent != null && dlcContent.IsLoaded;
        }

        public string GetDLCUrl(string bundleName)
        {
            var runTimePlatform = "Android";
            if (isDebug)
            {
                var curDir = Path.GetFullPath(Path.Combine("AssetBundles_Editor", bundleName));
                return "file://" + curDir;
            }

            return dlcUrl + "/" + projectName + "/" + bundleName + "_" + runTimePlatform;
        }

        /// <summary>
        /// An unknown bundle name gives an empty string rather than null.
        /// </summary>
        public string GetDLCPath(string bundleName)
        {
            var dlcContent = FoundDLC(bundleName);
            return dlcContent == null ? String.Empty : dlcContent.Path;
        }

        /// <summary>
        /// Returns false for an unknown name, or for a loaded bundle that has no scenes. When the
        /// bundle still has to be loaded, it returns true right away. Once that load succeeds, the
        /// method calls itself again, takes the loaded branch and starts the scene load. If the
        /// bundle load fails, nothing further happens.
        /// </summary>
        public bool LoadSceneFromDLC(string dlcName, Action<float> progressAction = null)
        {
            var foundDlc = FoundDLC(dlcName);
            if (foundDlc == null) return false;
            this.progressAction = progressAction;
            if (foundDlc.IsLoaded)
            {
                var scenePaths = foundDlc.AssetBundle.GetAllScenePaths();
                if (scenePaths.Length > 0)
                {
                    StartCoroutine(asyncLoadDLCScene(scenePaths[0], foundDlc));
                    return true;
                }
            }
            else
            {
                //async load
                StartCoroutine(asyncLoadDLCBundle(foundDlc, (b) =>
                {
                    if (b)
                    {
                        LoadSceneFromDLC(dlcName, progressAction);
                    }
                }));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unload(false) releases the bundle file but keeps the objects already loaded from it,
        /// which the new scene uses. asyncLoader is cleared first so that Update stops reporting
        /// progress.
        /// </summary>
        IEnumerator asyncLoadDLCScene(string scenePath, DLCContent foundDlc)
        {
            asyncLoader = SceneManager.LoadSceneAsync(scenePath);
            yield return asyncLoader;
            asyncLoader = null;
            foundDlc.AssetBundle.Unload(false);

            Debug.Log("Scene from bundle is loaded!");
        }

        /// <summary>
        /// The bundle is stored on the shared DLCContent before onFinish runs, so the retry in
        /// LoadSceneFromDLC sees IsLoaded.
        /// </summary>
        IEnumerator asyncLoadDLCBundle(DLCContent foundDlc, Action<bool> onFinish)
        {
            var bundleRequest = AssetBundle.LoadFromFileAsync(foundDlc.Path);
            yield return bundleRequest;
            foundDlc.AssetBundle = bundleRequest.assetBundle;
            if (foundDlc.AssetBundle != null)
            {
                onFinish(true);
            }
            else
            {
                onFinish(false);
            }
        }
    }
}
