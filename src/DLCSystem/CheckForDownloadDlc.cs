/*
 * Decides whether a bundle's download prompt should be shown, by asking the DLC manager if the
 * bundle file is already on disk. Init can run from Start or OnEnable, as chosen by initMode, or
 * be called directly with a different bundle name.
 */
using System;
using DLCSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DLCSystem
{
    /// <summary>
    /// When initMode is Other, neither Start nor OnEnable calls Init, so some other code has to
    /// call it.
    /// </summary>
    public class CheckForDownloadDlc : MonoBehaviour
    {
        [SerializeField] private GameObject downloadFrame;
        [SerializeField] private GameObject downloadButton;
        /// <summary>
        /// This key is passed to the DLC manager and must match a name in its config, or the bundle
        /// always counts as not downloaded.
        /// </summary>
        [SerializeField] private string bundleName = "testgamescene";

        [SerializeField] private InitMode initMode = InitMode.On_Start;

        public string BundleName
        {
            get => bundleName;
            set => bundleName = value;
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
        /// A non-empty argument replaces the stored bundle name, so later calls with no argument
        /// check the new bundle. Both objects are shown only when the file is absent and
        /// MenuManager reports IsDLC. For example, with the file absent and IsDLC false, both
        /// objects stay hidden.
        /// </summary>
        public void Init(string bundleName = null)
        {
            if (!string.IsNullOrEmpty(bundleName))
            {
                this.bundleName = bundleName;
            }
            var download = Singleton<DLCManager>.Instance.IsDLCDownloaded(this.bundleName);
            downloadFrame.SetActive(!download && MenuManager.Instance.IsDLC);
            downloadButton.SetActive(!download && MenuManager.Instance.IsDLC);
        }

        private enum InitMode
        {
            ON_Enable = 0,
            On_Start = 1,
            Other = 2
        }
    }
}
