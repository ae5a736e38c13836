/*
 * Downloads one bundle file with WebClient into the path the DLC manager gives for it, shows
 * progress in optional UI, and can then load the file as an AssetBundle. The WebClient handlers
 * only write the fields progress, bytes, downloading, finished and cancelled. Update reads those
 * fields each frame to drive the slider and texts, the finish buttons and the bundle load. Start
 * must run before DownloadFile, because Start resolves uri, savePath and fileName from bundleName.
 * Cancelling, whether from CancelDownload or from OnDisable, makes the completion handler delete
 * the partial file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DLCSystem
{
    public class DLCDownloader : MonoBehaviour
    {
        [Header("Informations")]
        public string bundleName;
        /// <summary>
        /// When set, Start begins the download at once. Otherwise a UI call to DownloadFile starts
        /// it.
        /// </summary>
        public bool onStart;
        /// <summary>
        /// When set, a finished download is loaded as an AssetBundle, and the finish button waits
        /// until that load succeeds.
        /// </summary>
        public bool loadBundle;

        [Header("Display")]
        public Slider progressBar;
        public Text progressText;
        public Text bytesText;

        [Header("Finish")]
        public GameObject finishedButton;
        public GameObject downloadButton;
        public GameObject downloadFrame;

        [Header("Options")]
        public bool showBytes = true;

        [Header("Events")]
        public UnityEvent onBundleLoaded;
        public UnityEvent onError;
        public UnityEvent onDownloaded;

        private string uri;
        /// <summary>
        /// Percentage from 0 to 100, written by the progress handler and read in Update.
        /// </summary>
        private float progress;
        /// <summary>
        /// Text of the form "received / total" in units of 1000 bytes, built by the progress
        /// handler.
        /// </summary>
        private string bytes;
        private bool downloading;
        /// <summary>
        /// Set by the completion handler on success or cancel. Update handles it once and then
        /// clears it.
        /// </summary>
        private bool finished;
        /// <summary>
        /// True only while LoadCurrentBundle waits on bundleRequest, so Update can show the
        /// unpacking progress.
        /// </summary>
        private bool loadingBundle;

        private string savePath;
        private string fileName;
        private DLCContent currentDLC;

        private AssetBundleCreateRequest bundleRequest;

        // Start is called before the first frame update
        private void Start()
        {
            Debug.Log(nameof(DLCDownloader) + " start");
            // The bar is forced to a range of 0 to 100 because progress holds a percentage, not a
            // 0 to 1 fraction.
            if (progressBar != null && progressBar.maxValue != 100)
            {
                progressBar.maxValue = 100;
            }

            if (progressBar != null) progressBar.value = 0;

            // The DLCContent object is shared with the manager, so the bundle stored on it later
            // is seen by LoadSceneFromDLC.
            currentDLC = Singleton<DLCManager>.Instance.FoundDLC(bundleName);

            uri = Singleton<DLCManager>.Instance.GetDLCUrl(bundleName);

            var pathDLC = Singleton<DLCManager>.Instance.GetDLCPath(bundleName);
            Debug.Log(pathDLC);
            // Since savePath and fileName come from the same manager path as currentDLC.Path, the
            // download target and the file that is later loaded are the same.
            fileName = Path.GetFileName(pathDLC);
            savePath = Path.GetDirectoryName(pathDLC);
            DirectoryInfo dir = new DirectoryInfo(savePath);
            // The dlc folder may not exist on first run, and WebClient needs it in order to write
            // the file.
            if (!dir.Exists)
            {
                Directory.CreateDirectory(savePath);
            }

            if (onStart)
            {
                DownloadFile();
            }
        }

        public void DownloadFile()
        {
            if (downloadButton != null)
            {
                downloadButton.SetActive(false);
            }
            if (downloadFrame != null)
            {
                downloadFrame.SetActive(true);
            }

            DisplayInfoOn();

            // Clears any earlier cancel so that this download's completion is not treated as
            // cancelled.
            cancelled = false;
            client = new WebClient();
            // The target is savePath + "/" + fileName, the same file the completion handler
            // deletes on cancel or error.
            client.DownloadFileAsync(new Uri(uri), savePath + "/" + fileName);
            downloading = true;
            client.DownloadProgressChanged += client_DownloadProgressChanged;
            client.DownloadFileCompleted += DownloadFileCompleted;
        }

        // Update is called once per frame
        private void Update()
        {
            // While downloading, the values last written by the progress handler are copied to the
            // UI once per frame.
            if (downloading)
            {
                if (progressBar != null) progressBar.value = progress;
                if (progressText != null) progressText.text = progress + "% ";

                if (showBytes)
                {
                    bytesText.text = "Recieved : " + bytes + " kb";
                }
            }

            if (finished)
            {
                // On a cancelled finish, the texts show a reset state, and finished is cleared so
                // this runs only once.
                if (cancelled)
                {
                    if (bytesText != null) bytesText.text = "Canceled";
                    if (progressText != null) progressText.text = "0 %";
                    finished = false;
                }
                else
                {
                    // Without bundle loading, the finish button is shown here. The activeSelf
                    // check keeps this swap from repeating on later frames.
                    if (!loadBundle && finishedButton != null && !finishedButton.activeSelf)
                    {
                        finishedButton.SetActive(true);
                        if (downloadButton != null)
                        {
                            downloadButton.SetActive(false);
                        }
                        if (downloadFrame != null)
                        {
                            downloadFrame.SetActive(false);
                        }
                    }
                    if (bytesText != null) bytesText.text = "Recieved : Completed";
                    if (progressText != null) progressText.text = "100 %";
                    // finished is cleared before the coroutine starts, so LoadCurrentBundle is
                    // started only once per download.
                    finished = false;
                    if (loadBundle && currentDLC != null && currentDLC.IsDownloaded)
                    {
                        StartCoroutine(LoadCurrentBundle());
                    }
                }
            }

            if (loadingBundle)
            {
                if (progressBar != null)
                {
                    // Bundle load progress runs from 0 to 1, so a value of 0.42 shows as 42 on the
                    // bar and as "42% " in the text.
                    progressBar.value = bundleRequest.progress * 100;
                }
                if (progressText != null)
                {
                    var progress = (int) (bundleRequest.progress * 100);
                    progressText.text = progress + "% ";
                }

                if (showBytes) bytesText.text = "Unpacking...";
            }
        }

        /// <summary>
        /// Cancellation is checked before e.Error, because a cancelled download ends through this
        /// same callback. Both the cancel and the error branches delete the partial file. The error
        /// branch leaves finished false, so Update changes no text; it re-shows the download button
        /// and raises onError instead.
        /// </summary>
        void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (cancelled)
            {
                Debug.Log("Canceled");
                File.Delete(Path.Combine(savePath,fileName));
                downloading = false;
                finished = true;
            }
            else if (e.Error == null)
            {
                Debug.Log("Completed");
                downloading = false;
                finished = true;
                if (onDownloaded != null)
                {
                    onDownloaded.Invoke();
                }
            }
            else
            {
            
                Debug.Log("Download error! Info: " + e.Error);
                downloading = false;
                File.Delete(Path.Combine(savePath,fileName));
                if (downloadButton != null)
                {
                    downloadButton.SetActive(true);
                }
                if (onError != null)
                {
                    onError.Invoke();
                }
            }
        }

        WebClient client;

        /// <summary>
        /// Integer math on longs: 512000 of 2048000 bytes gives a progress of 25 and bytes "512 /
        /// 2048". When the total is unknown (zero or less), progress stays 0.
        /// </summary>
        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progress = e.TotalBytesToReceive > 0 ? (e.BytesReceived * 100) / e.TotalBytesToReceive : 0;
            bytes = (e.BytesReceived / 1000).ToString() + " / " + (e.TotalBytesToReceive / 1000).ToString();
        }

        bool cancelled;

        /// <summary>
        /// Only the flag is set here. The file is removed later in DownloadFileCompleted, when
        /// CancelAsync makes the download end.
        /// </summary>
        public void CancelDownload()
        {
            cancelled = true;
            if (client != null)
            {
                client.CancelAsync();
            }
            if (downloadButton != null)
            {
                downloadButton.SetActive(true);
            }
        }

        /// <summary>
        /// Requires all three display references to be assigned. DownloadFile calls DisplayInfoOn,
        /// which has the same requirement.
        /// </summary>
        public void DisplayInfoOff()
        {
            progressBar.gameObject.SetActive(false);
            progressText.gameObject.SetActive(false);
            bytesText.gameObject.SetActive(false);
        }

        void DisplayInfoOn()
        {
            progressBar.gameObject.SetActive(true);
            progressText.gameObject.SetActive(true);
            bytesText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Disabling the object aborts any download in flight. Through the completion handler, this
        /// also deletes the partial file.
        /// </summary>
        void OnDisable()
        {
            cancelled = true;
            if (client != null)
            {
                client.CancelAsync();
            }
        }

        /// <summary>
        /// Loads the downloaded file and stores the bundle on the shared DLCContent, so later scene
        /// loads skip reloading it. On failure it only logs and clears loadingBundle, leaving the
        /// finish UI hidden.
        /// </summary>
        IEnumerator LoadCurrentBundle()
        {
            bundleRequest = AssetBundle.LoadFromFileAsync(currentDLC.Path);
            loadingBundle = true;
            yield return bundleRequest;
            currentDLC.AssetBundle = bundleRequest.assetBundle;

            if (currentDLC.AssetBundle == null)
            {
                Debug.Log("Failed to load bundle " + currentDLC.Name);
                loadingBundle = false;
                yield break;
            }

            loadingBundle = false;
            FinishLoading();
        }

        /// <summary>
        /// Sets the UI to its completed state, swaps the download button and frame for the finish
        /// button, then raises onBundleLoaded.
        /// </summary>
        void FinishLoading()
        {
            if (progressBar != null)
            {
                progressBar.value = 100;
            }
            if (progressText != null)
            {
                progressText.text = "100% ";
            }

            if (showBytes)
            {
                bytesText.text = "Completed!";
            }

            if (finishedButton != null)
            {
                finishedButton.SetActive(true);
            }

            if (downloadButton != null)
            {
                downloadButton.SetActive(false);
            }

            if (downloadFrame != null)
            {
                downloadFrame.SetActive(false);
            }

            if (onBundleLoaded != null)
            {
                onBundleLoaded.Invoke();
            }
        }
    }
}
