/*
 * Drives whole sessions through Harness commands and checks the ad and analytics log lines, the
 * GameManager counters and PlayerPrefs. Each Run returns only what its own commands printed, so
 * Contains checks look at that slice of the log alone.
 */
using UnityEngine;
using Xunit;

/// <summary>Interstitials, analytics and the app going to the background.</summary>
public class AppTests : Harness
{
    [Fact]
    public void AnInterstitialFollowsSevenLevelEntriesAndResetsTheCounters()
    {
        PlayerPrefs.SetInt("levelCompleteCount", 8);
        Open("Easy", 1);
        Assert.Equal(7, Game.levelCompleteCount);
        // After a short hold, a release and a move of the player to x -9, the interstitial's
        // display, hide and reload lines must appear one after another in that order.
        var shown = Run("touch", "wait 0.2", "release", "move Player -9 0", "wait 0.1");
        Assert.Contains("ad: DISPLAYEDINTER\nad: HIDDENINTER\nad: LOADEDINTER", shown);
        Assert.Equal((0, 0), (Game.ballCount, Game.levelCompleteCount));
        Assert.Equal(3, PlayerPrefs.GetInt("hint_count"));
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(1, Time.timeScale);
        // With both counters back at zero, the same kind of attempt after Retry must show no
        // interstitial.
        Assert.DoesNotContain("DISPLAYEDINTER", Run("click Retry", "wait 0.1", "touch", "wait 0.2", "release", "move Player -9 0", "wait 0.1"));
    }

    [Fact]
    public void AnalyticsLogPlayLevelASecondIntoTheLevel()
    {
        Start();
        Run("wait 1", "click Easy", "wait 0.1", "click 1");
        Assert.Contains("scene 1 Level1", Run("wait 0.5"));
        var first = Run("wait 0.9");
        Assert.Contains("ad: banner", first);
        Assert.DoesNotContain("PlayLevel", first);
        Assert.Contains("fb: PlayLevel 1 fb_level=Easy_1", Run("wait 0.2"));
        Assert.Equal(1, Game.ballCount);
    }

    [Fact]
    public void PauseSavesTheCountersAndFreezesTheGame()
    {
        Open("Easy", 1);
        Run("touch", "wait 0.5", "pause");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("ballCount"), PlayerPrefs.GetInt("levelCompleteCount")));
        // While paused, a full second of frames must leave the control timer unchanged; it
        // advances again after resume.
        float time = ControlManager.instance.time;
        Run("wait 1");
        Assert.Equal(time, ControlManager.instance.time);
        Run("resume", "wait 0.5");
        Assert.True(ControlManager.instance.time > time);

        Game.ballCount = 16;
        Game.levelCompleteCount = 6;
        Run("quit");
        Reboot();
        Start();
        Run("wait 0.1");
        Assert.Equal((12, 4), (Game.ballCount, Game.levelCompleteCount));
    }
}
