/*
 * Tests smaller parts in turn: the rating window, store and mail links, two editor tools run on
 * hand-built scenes, the pressed-button offset, MultiKeyDictionary and the info popup. Opened
 * keeps the targets of the "OpenURL: " lines that commands print. Set writes non-public instance
 * fields by reflection so the tools can be configured without a scene file.
 */
using System.Linq;
using System.Reflection;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
    private static string[] Opened(params string[] commands)
    {
        // Substring(9) drops the nine-character "OpenURL: " prefix. TrimEnd removes the carriage
        // return of CRLF output.
        return Run(commands).Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9).TrimEnd('\r')).ToArray();
    }

    private static void Set(object component, string field, object value)
    {
        // If no such non-public instance field exists, GetField returns null and SetValue throws,
        // so a renamed field breaks the test at setup.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }

    [Fact]
    public void RatingWindowFromPauseAndWinLightsStarsAndOpensMail()
    {
        Start();
        // The last tapped star wins: Star4 then Star2 leaves the first two opaque and the rest
        // transparent.
        Run("tap Map1Play", "tap TimeMode", "tap Map1Level1", "tap SettingsClose", "tap Pause", "tap PauseRateUs", "tap Star4", "tap Star2");
        GameObject[] stars = UnityEngine.Object.FindObjectOfType<StarsManager>().stars;
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, stars.Select(s => s.GetComponent<Image>().color.a));
        Assert.Equal(new[] { "mailto:support@example.com?subject=Feedback" }, Opened("tap SendEmail"));
        Run("tap RateUsClose");
        Assert.False(Shows("Star1"));
        // After closing the window the race resumes to a win, and the win popup's rate button
        // shows the stars again.
        Run("tap Resume", "wait 6", "enter Finish1", "wait 1", "tap WinRateUs");
        Assert.True(Shows("Star1"));
    }

    [Fact]
    public void StoreLinksAndRatingWindowFromTheMenu()
    {
        // Application.identifier is static, so it is put back in finally even when an assertion
        // fails.
        string old = Application.identifier;
        Application.identifier = "com.blockygames.rally";
        try
        {
            Start();
            // The second link uses the running identifier, while the rate button's link is the
            // same whichever identifier is set.
            Assert.Equal(new[]
            {
                "market://search?q=pub:Sample+Publisher+Three",
                "market://details?id=com.blockygames.rally",
                "market://details?id=com.example.offroadrally",
            }, Opened("tap MoreGames", "tap RateGame", "tap ShowRating", "tap RateUsButton"));
            // The label reads Hide while the rating window is open and Show after it closes.
            Assert.Equal("Hide Rating Windows", Label("ShowRatingLabel"));
            Run("tap RateUsClose");
            Assert.Equal("Show Rating Windows", Label("ShowRatingLabel"));
        }
        finally
        {
            Application.identifier = old;
        }
    }

    [Fact]
    public void ToolCopiesThePrefabScaledOntoEverySpawnPoint()
    {
        // The prefab has scale y 2 and the missions scale 2. Factor 3 must give world scale (3, 6,
        // 3): prefab scale times the factor, independent of parent scale.
        var prefab = new GameObject("Cone");
        prefab.transform.localScale = new Vector3(1f, 2f, 1f);
        Engine.MakePrefab(prefab);
        Transform container = new GameObject("Missions").transform;
        for (int m = 1; m <= 2; m++)
        {
            GameMission mission = new GameObject("Mission").AddComponent<GameMission>();
            mission.transform.SetParent(container);
            mission.transform.position = new Vector3(m, 0f, 5f);
            mission.transform.rotation = Quaternion.Euler(0f, 30f * m, 0f);
            mission.transform.localScale = Vector3.one * 2f;
            mission.spawnPoints = Enumerable.Range(0, 3).Select(k => new GameObject("Spawn").AddComponent<SpawnPoint>()).ToList();
            // Spawns sit at their mission's local origin, so they take its position and its
            // 30m-degree turn.
            mission.spawnPoints.ForEach(spawn => spawn.transform.SetParent(mission.transform, false));
        }
        Tool tool = new GameObject("Tool").AddComponent<Tool>();
        Set(tool, "_pref", prefab);
        Set(tool, "_missionsContainer", container);
        Set(tool, "_scaleFactor", 3f);

        tool.Copy();

        foreach (SpawnPoint spawn in container.GetComponentsInChildren<SpawnPoint>())
        {
            // Copy adds the instance as the first child of each spawn, matching its world position
            // and rotation.
            Transform copy = spawn.transform.GetChild(0);
            Assert.Equal(new Vector3(3f, 6f, 3f), copy.lossyScale);
            Assert.Equal(spawn.transform.position, copy.position);
            Assert.Equal(spawn.transform.eulerAngles, copy.eulerAngles);
        }
    }

    /// <summary>On the curve 0 -> (10,0,0) -> (10,0,10) the tangent at t is (1 - t, 0, t).</summary>
    [Fact]
    public void ObjectCreatorPlacesObjectsAlongTheCurve()
    {
        var prefab = new GameObject("Cone");
        Engine.MakePrefab(prefab);
        var road = new GameObject("Road");
        // Three points make a quadratic curve, giving x = 10(2t − t²) and z = 10t². At t = 0.5
        // that is (7.5, 0, 2.5), with tangent (0.5, 0, 0.5).
        road.AddComponent<BezierCurve>().points = new[] { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f) };
        ObjectCreator creator = road.AddComponent<ObjectCreator>();
        creator.objectPrefab = prefab;
        creator.container = new GameObject("Cones");
        creator.step = 25;

        creator.CreateObject();

        Transform cones = creator.container.transform;
        // Step 25 yields four objects at t = 0, 0.25, 0.5 and 0.75, so the end point gets none.
        Assert.Equal(4, cones.childCount);
        for (int i = 0; i < 4; i++)
        {
            float t = i / 4f;
            Transform cone = cones.GetChild(i);
            Assert.Equal("Cone " + i, cone.name);
            Assert.True(Vector3.Distance(new Vector3(10f * (2f * t - t * t), 0f, 10f * t * t), cone.position) < 0.001f);
            // A dot product above 0.999 keeps each forward within about 2.6 degrees of the
            // tangent.
            Assert.True(Vector3.Dot(new Vector3(1f - t, 0f, t).normalized, cone.forward) > 0.999f);
        }
    }

    [Fact]
    public void SmallPartsMoveButtonsKeepTwoKeysAndShowInfo()
    {
        Start();
        ButtonMovement button = new GameObject("Button").AddComponent<ButtonMovement>();
        button.OnPointerDown(new PointerEventData());
        // Pressing moves the button 3 units down, and releasing puts it back.
        Assert.Equal(new Vector3(0f, -3f, 0f), button.transform.position);
        button.OnPointerUp(new PointerEventData());
        Assert.Equal(Vector3.zero, button.transform.position);

        var prices = new MultiKeyDictionary<string, int, float>();
        // Reading an unknown outer key gives an empty inner dictionary, which stays stored, as the
        // Single count below shows.
        Assert.Empty(prices["Map1"]);
        prices["Map1"][3] = 500f;
        Assert.True(prices.ContainsKey("Map1", 3));
        Assert.False(prices.ContainsKey("Map1", 4));
        // ContainsKey on a missing outer key answers false without adding one.
        Assert.False(prices.ContainsKey("Map2", 3));
        Assert.Single(prices);

        MenuManager.Instance.ShowPopupInfo("Not enough gold");
        Assert.Equal("Not enough gold", Label("InfoText"));
    }
}
