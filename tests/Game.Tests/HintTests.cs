/*
 * Checks what hints cost, how a paid hint replays the level, rewarded ads, and the free grants
 * timed by the saved last_hint_time stamp.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class HintTests : Harness
{
    /// <summary>
    /// Stamp writes fields without leading zeros. The single-letter fields in Saved's ParseExact
    /// format accept one or two digits, so the two round-trip.
    /// </summary>
    static string Stamp(DateTime t) => $"{t.Year}/{t.Month}/{t.Day} {t.Hour}:{t.Minute}:{t.Second}";
    static DateTime Saved => DateTime.ParseExact(PlayerPrefs.GetString("last_hint_time"), "yyyy/M/d H:m:s", CultureInfo.InvariantCulture);

    [Fact]
    public void AHintIsPaidOnceThenReplaysTheRecordingAndCannotWin()
    {
        Open("Easy", 1);
        Run("click Hint", "wait 0.1");
        Assert.Equal("Hint: 2", Text("Count"));
        Assert.Equal("Hint Cost: 0", Text("Cost"));
        // Starting a paid hint logs its use, reloads the level without a banner, and records the
        // hint against Easy_1.
        var replay = Run("click Start Hint", "wait 0.1");
        Assert.Contains("fb: Use Hint 1 fb_level=Easy_1", replay);
        Assert.Contains("scene 1 Level1", replay);
        Assert.DoesNotContain("ad: banner", replay);
        Assert.Equal(1, PlayerPrefs.GetInt("hint_Easy_1"));

        Run("wait 1");
        Assert.Equal(90, Find("Auto").GetComponent<Rigidbody2D>().rotation, 1);
        Assert.True(ControlManager.instance.time > 1);
        // Reaching the finish during a replay fails the level and saves no stars. Opening the card
        // again shows the hint as free.
        Run("hit Player Finish", "wait 0.1");
        Assert.True(Find("Failed").activeSelf);
        Assert.False(PlayerPrefs.HasKey("Easy_1"));
        Run("click Hint", "wait 0.1");
        Assert.Equal("Hint Cost: Free", Text("Cost"));
    }

    [Fact]
    public void StartHintDoesNothingWithTooFewHintsAndCloseResumes()
    {
        PlayerPrefs.SetInt("Easy_1", 3);
        PlayerPrefs.SetInt("Easy_2", 2);
        // A stamp of now withholds the start-up grant, so the count is 0 here, against 2 on a
        // first start.
        PlayerPrefs.SetString("last_hint_time", Stamp(DateTime.UtcNow));
        Open("Normal", 1);
        Run("touch", "wait 0.2", "release", "wait 0.3", "click Hint", "wait 0.1");
        Assert.Equal("Hint: 0", Text("Count"));
        Assert.Equal("Hint Cost: 1", Text("Cost"));
        // With too few hints, Start Hint loads no scene, and the level stays frozen until Close.
        Assert.DoesNotContain("scene", Run("click Start Hint", "wait 1"));
        Assert.False(Find("MovingPlatform").GetComponent<Rigidbody2D>().simulated);
        Run("click Close");
        Assert.True(Find("MovingPlatform").GetComponent<Rigidbody2D>().simulated);
        Assert.Null(Find("Hint Card"));
    }

    [Fact]
    public void ARewardedAdGivesThreeHints()
    {
        Open("Easy", 1);
        Run("click Hint", "wait 0.1");
        Assert.Equal("Get 3 More Hints", Text("Label"));
        var shown = Run("click Get 3 More Hints", "wait 0.1");
        Assert.Contains("ad: DISPLAYEDREWARDED\nfb: Show Rewarded Video 1\nad: REWARDAPPROVEDINFO\nfb: Rewarded Video Success 1\nad: HIDDENREWARDED\nad: LOADEDREWARDED", shown);
        Assert.Equal("Hint: 5", Text("Count"));
        Assert.Equal(5, PlayerPrefs.GetInt("hint_count"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TwoFreeHintsComeAtTheFirstStartAndEveryTwelveHours()
    {
        Start();
        Run("wait 0.1");
        Assert.Equal(2, Game.hintCount);
        Assert.InRange((DateTime.UtcNow - Saved).TotalSeconds, -5, 5);

        Reboot();
        // Each start after a stamp older than twelve hours adds two hints to the saved count: 2
        // after the first start, 4 after this one.
        PlayerPrefs.SetString("last_hint_time", Stamp(DateTime.UtcNow.AddHours(-13)));
        Start();
        Run("wait 0.1");
        Assert.Equal(4, Game.hintCount);
        Assert.InRange((DateTime.UtcNow - Saved).TotalSeconds, -5, 5);

        Reboot();
        // This stamp makes the next grant due one minute after start: still none at 59 s, and two
        // more by 61 s.
        var due = DateTime.UtcNow.AddMinutes(1).AddHours(-12);
        PlayerPrefs.SetString("last_hint_time", Stamp(due));
        Start();
        Run("wait 59");
        Assert.Equal(4, Game.hintCount);
        Run("wait 2");
        Assert.Equal(6, Game.hintCount);
        // The new stamp is the old one plus exactly twelve hours.
        Assert.Equal(Stamp(due.AddHours(12)), PlayerPrefs.GetString("last_hint_time"));
    }
}
