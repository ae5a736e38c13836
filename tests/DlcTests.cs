/*
 * Tests the DLC flow. The constructor walks up from the test assembly's folder to the first one
 * holding AssetBundles_Editor and makes it the current directory. Disposal restores the old
 * directory before the shared cleanup runs. Each test starts the game with DLC on, then does one
 * of three things: taps a map tile's download button, calls the manager and downloaders directly,
 * or copies a bundle into persistentDataPath/dlc by hand. Downloads run in real time, so
 * completion is polled through Until.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DLCSystem;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Runs with the repository root as current directory: the debug download URL resolves
/// AssetBundles_Editor from there, and the test runner starts in the test assembly's folder.
/// </summary>
public class DlcTests : GameTest, IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so this holds the directory from before
    /// the walk changes it.
    /// </summary>
    private readonly string directory = Environment.CurrentDirectory;

    public DlcTests()
    {
        string root = AppContext.BaseDirectory;
        // If no ancestor has the folder, GetDirectoryName eventually returns null and Path.Combine
        // throws, so the test fails while being constructed instead of looping forever.
        while (!Directory.Exists(Path.Combine(root, "AssetBundles_Editor")))
        {
            // BaseDirectory ends with a separator, and GetDirectoryName of "a/b/" is "a/b".
            // Without the trim, the first step would not move up at all.
            root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
        }
        Environment.CurrentDirectory = root;
    }

    /// <summary>
    /// xUnit disposes through IDisposable, so this runs in place of the base method. It resets the
    /// directory first because the base Dispose asserts and may throw.
    /// </summary>
    void IDisposable.Dispose()
    {
        Environment.CurrentDirectory = directory;
        Dispose();
    }

    private static DLCManager Manager
    {
        get { return Singleton<DLCManager>.Instance; }
    }

    private static DLCDownloader Downloader(string bundle)
    {
        // First throws if no downloader in the scene has that bundle name.
        return UnityEngine.Object.FindObjectsOfType<DLCDownloader>().First(d => d.bundleName == bundle);
    }

    /// <summary>Lets time pass until done holds, for at most 10 s of real time (downloads run in real time).</summary>
    private static bool Until(Func<bool> done)
    {
        // Game waits may take almost no real time, so a wall-clock stopwatch bounds the loop
        // instead of the number of steps.
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Run("wait 0.1");
        }
        // Checks once more so a condition that became true during the last step still counts.
        return done();
    }

    [Fact]
    public void DownloadedMapRacesFromItsBundle()
    {
        Start(true);
        Run("tap Map1Download");
        Assert.True(Until(() => Shows("Map1Downloaded")));
        // Once the bundle is on disk, the tile swaps its download button for the downloaded label.
        Assert.False(Shows("Map1Download"));

        // The bundle's load message shows up in the printed output. The timer reads 01:00 on the
        // first level and 01:10 on the next mission.
        string race = Run("tap Map1Play", "tap TimeMode", "tap Map1Level1", "wait 0.1");
        Assert.Contains("Scene from bundle is loaded!", race);
        Assert.Equal("01:00", Label("Timer"));
        string next = Run("tap SettingsClose", "wait 6", "enter Finish1", "wait 1", "tap NextMission", "wait 0.1");
        Assert.Contains("Scene from bundle is loaded!", next);
        Assert.Equal("01:10", Label("Timer"));
        // Restarting loads from the bundle again. The Single check then shows the reloads kept
        // exactly one DLCManager.
        GameManager.Instance.RestartMission();
        Assert.Contains("Scene from bundle is loaded!", Run("wait 0.1"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DLCManager>());
    }

    [Fact]
    public void TilesOfferTheDownloadOnlyForMissingBundlesWithDlc()
    {
        Start();
        // With DLC off, no tile offers a download.
        Assert.False(Shows("Map2Download"));

        string folder = Path.Combine(Application.persistentDataPath, "dlc");
        Directory.CreateDirectory(folder);
        // A bundle copied into the dlc folder counts as downloaded, so after a restart only the
        // missing map2 tile offers the button.
        File.Copy("AssetBundles_Editor/map3bundle", Path.Combine(folder, "map3bundle"));
        Start(true);
        Assert.True(Shows("Map2Download"));
        Assert.False(Shows("Map3Download"));
    }

    [Fact]
    public void ManagerKnowsUrlsAndPathsOfItsBundles()
    {
        Start(true);
        // The local path is persistentDataPath/dlc/<bundle>. An unknown bundle gives a null
        // FoundDLC and an empty path.
        Assert.Equal(Path.Combine(Application.persistentDataPath, "dlc", "map2bundle"), Manager.GetDLCPath("map2bundle"));
        string url = Manager.GetDLCUrl("map2bundle");
        Assert.Equal("file://" + Path.GetFullPath("AssetBundles_Editor/map2bundle"), url);
        Assert.True(File.Exists(new Uri(url).LocalPath));
        Assert.Null(Manager.FoundDLC("map9bundle"));
        Assert.Equal(string.Empty, Manager.GetDLCPath("map9bundle"));

        // After CopyParams with a remote base, a folder and InitMode.Other, the URL becomes
        // base/folder/<bundle>_Android.
        Manager.CopyParams("https://cdn.example.com", "Offroad", InitMode.Other, false);
        Assert.Equal("https://cdn.example.com/Offroad/map2bundle_Android", Manager.GetDLCUrl("map2bundle"));
    }

    [Fact]
    public void BundleNotDownloadedLoadsNoScene()
    {
        Start(true);
        // An unknown bundle returns false at once. A known but undownloaded bundle loads nothing
        // and keeps its download button.
        Assert.False(Manager.LoadSceneFromDLC("map9bundle"));
        Manager.LoadSceneFromDLC("map2bundle");
        Run("wait 0.2");
        Assert.False(Manager.IsDLCLoaded("map2bundle"));
        Assert.True(Shows("Map2Download"));
    }

    /// <summary>Cancel stops the download and brings the download button back.</summary>
    [Fact]
    public void CancelledDownloadStartsOver()
    {
        Start(true);
        DLCDownloader map2 = Downloader("map2bundle");
        map2.DownloadFile();
        map2.CancelDownload();
        // Cancelling right after starting sets the bytes label to Canceled, resets the progress
        // text to 0 % and leaves no partial file.
        Assert.True(Until(() => Label("Map2Bytes") == "Canceled"));
        Assert.Equal("0 %", Label("Map2ProgressText"));
        Assert.True(Shows("Map2Download") && !File.Exists(Manager.GetDLCPath("map2bundle")));
    }

    [Fact]
    public void FailedDownloadLeavesNoFileAndReportsTheError()
    {
        // Switching back to the assembly folder makes the file URL resolve there. The test expects
        // the download to fail from that folder.
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        Start(true);
        DLCDownloader map2 = Downloader("map2bundle");
        bool failed = false;
        // A fresh event replaces any listeners the downloader already had, so only this flag gets
        // set.
        map2.onError = new UnityEvent();
        map2.onError.AddListener(() => failed = true);
        Run("tap Map2Download");
        Assert.True(Until(() => failed));
        Assert.True(Shows("Map2Download"));
        Assert.False(File.Exists(Manager.GetDLCPath("map2bundle")));
    }
}
