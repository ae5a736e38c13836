/*
 * Tests the gold, daily-streak and spin-wheel rewards through the GameTest helpers: Start launches
 * the game, Run replays taps and waits, and Label, Shows and Data read the resulting state.
 * Daily-reward tests seed the static streak fields and PlayerPrefs with SetDaily before calling
 * Start, so the game reads them on start-up.
 */
using System;
using System.Linq;
using UnityEngine;
using VALRABEX.Plugins.DailyReward;
using VALRABEX.Plugins.RewardSpin;
using Xunit;

public class RewardTests : GameTest
{
    /// <summary>
    /// daysAgo is counted back from today, so 1 means the last claim was yesterday. races is stored
    /// under the "forDailyReward" key that the reward check reads.
    /// </summary>
    private static void SetDaily(int daysAgo, bool claimed, int day, int races)
    {
        DailyRewardScript.lastDailyReward = DateTime.Today.AddDays(-daysAgo);
        DailyRewardScript.isDailyRewardClaimed = claimed;
        DailyRewardScript.rewardDaysCount = day;
        PlayerPrefs.SetInt("forDailyReward", races);
    }

    [Fact]
    public void EarnButtonPays2000AndNothingWhileTheWheelIsOpen()
    {
        Start();
        Run("tap Map1", "tap Garage", "tap EarnButton");
        Assert.Equal("2000", Label("Gold"));
        // While the wheel panel is open, EarnButton must be disabled, so gold stays at 2000
        // instead of rising.
        Run("tap SpinWheelButton", "tap EarnButton", "tap Spin");
        Assert.Contains("[EarnButton] disabled", Screen());
        Assert.Equal(2000f, Data.Gold);
    }

    /// <summary>Day 7 of the streak is due: the extra reward, then the claim, which starts a new week.</summary>
    [Fact]
    public void DailyRewardPaysTheDayAndTheExtra()
    {
        // Worked case: last claim yesterday, streak on day 7, 2 races done, so the day-7 reward of
        // 700 is due.
        SetDaily(1, true, 7, 2);
        Start();
        Assert.Equal("700", Label("Day7Reward"));
        Assert.True(DailyRewardUIHandler.instance.dayMarks[6].activeSelf);
        Run("tap DailyExtra");
        // The extra pays 1000 and the claim then adds 700, for 1700. Because day 7 ends the week,
        // the streak goes back to 1.
        Assert.Equal(1000f, Data.Gold);
        Assert.False(Shows("DailyExtra"));
        Run("tap DailyClaim");
        Assert.Equal("1700", Label("Gold"));
        Assert.False(Shows("DailyClaim"));
        Assert.Equal(1, DailyRewardScript.rewardDaysCount);
        Assert.True(DailyRewardScript.isDailyRewardClaimed);
        Assert.Equal(DateTime.Today, DailyRewardScript.lastDailyReward);
    }

    [Fact]
    public void WheelSpinGivesTheGarageADiscount()
    {
        Start();
        Data.Gold = 5000;
        // The win title must still be hidden after 4.5 s and visible one second later.
        Run("tap Map1", "tap Garage", "tap GarageRight", "tap SpinWheelButton", "tap Spin", "wait 4.5");
        Assert.Null(Label("SpinWinTitle"));
        Run("wait 1");
        int won = RewardSpinScript.instance.rewardCount;
        Assert.Equal("You won " + won + "% discount", Label("SpinWinTitle"));
        Assert.Equal("(-" + won + "%)", Label("CarDiscount"));
        // The first SpinClose hides the popup and the second hides the panel.
        Run("tap SpinClose", "tap SpinClose", "tap BuyCar");
        // For example, winning 15 should leave 750 of the 5000, so the car must cost 4250 at 15%
        // off.
        Assert.Equal(50f * won, Data.Gold);
    }

    /// <summary>Rows: days since the last claim, claimed then, streak day, races; shown, day after.</summary>
    [Theory]
    [InlineData(1, true, 3, 0, true, 3)]
    [InlineData(0, true, 3, 0, false, 3)]
    [InlineData(0, false, 3, 0, true, 3)]
    [InlineData(2, true, 3, 2, true, 1)]
    [InlineData(1, false, 3, 2, true, 1)]
    [InlineData(0, false, 1, 1, false, 1)]
    [InlineData(0, false, 1, 2, true, 1)]
    public void DailyRewardShowsWhenDue(int daysAgo, bool claimed, int day, int races, bool shows, int shownDay)
    {
        SetDaily(daysAgo, claimed, day, races);
        Start();
        Assert.Equal(shows, Shows("DailyClaim"));
        // Row (2, true, 3, 2) shows that a missed day resets the streak to day 1. Rows with 1
        // versus 2 races show that two races are needed before the claim appears.
        Assert.Equal(shownDay, DailyRewardScript.rewardDaysCount);
        // dayMarks is zero-based, so day n is marked at index n - 1.
        Assert.Equal(shows, DailyRewardUIHandler.instance.dayMarks[shownDay - 1].activeInHierarchy);
    }

    [Theory]
    [InlineData(0, 100)]
    [InlineData(1, 100)]
    [InlineData(7, 700)]
    [InlineData(9, 700)]
    public void RewardCountClampsTheDay(int day, int reward)
    {
        Start();
        // Days below 1 pay like day 1 and days above 7 pay like day 7.
        Assert.Equal(reward, DailyRewardScript.instance.GetRewardCount(day));
    }

    /// <summary>Chances 0, 3, 0, 1: only items 1 and 3, about 3 to 1; without chances every item.</summary>
    [Theory]
    [InlineData(true, new[] { 1, 3 })]
    [InlineData(false, new[] { 0, 1, 2, 3 })]
    public void RandItemFollowsTheChances(bool useChances, int[] drawn)
    {
        SpinWheelSetup setup = ScriptableObject.CreateInstance<SpinWheelSetup>();
        setup.useChances = useChances;
        setup.rewardsList = new[] { 0, 3, 0, 1 }.Select(c => new RewardItem { count = 5, chance = c }).ToArray();
        // 400 draws with weights 3 and 1 should give about 300 of item 1. The check allows 250 to
        // 350 for chance.
        int[] items = Enumerable.Range(0, 400).Select(i => setup.GetRandItem()).ToArray();
        // Zero-chance items must never be drawn, while without chances all four appear in 400
        // draws.
        Assert.Equal(drawn, items.Distinct().OrderBy(i => i));
        if (useChances)
        {
            Assert.InRange(items.Count(i => i == 1), 250, 350);
        }
    }

    [Theory]
    [InlineData(15, "SpinWinTitle", "You won 15% discount")]
    [InlineData(0, "SpinLoseText", "No prize this time")]
    public void SpinCloseHidesThePopupThenThePanel(int count, string label, string text)
    {
        Start();
        Run("tap Map1", "tap Garage", "tap SpinWheelButton");
        // Sets the outcome directly instead of spinning, and a count of 0 should show the losing
        // text.
        RewardSpinUIHandler.instance.SetReward(3, count);
        Assert.Equal(text, Label(label));
        Run("tap SpinClose");
        Assert.Null(Label(label));
        Assert.True(Shows("Spin"));
        Run("tap SpinClose");
        Assert.False(Shows("Spin"));
    }
}
