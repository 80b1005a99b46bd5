/*
 * Drives the main menu through the harness: Start boots the game, and Run plays script steps such
 * as wait, click, touch, release and hit, returning an indented text dump for "show" that the
 * assertions search. The first class checks the startup state: level order, which categories are
 * unlocked, logged calls and audio. The second plays short levels and returns to the menu,
 * checking that progress, stars, mute and the level selector follow the saved data, including
 * across Reboot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Harness
{
    [Fact]
    public void StartSortsLevelsUnlocksTheFirstCategoryAndPlaysTheme()
    {
        Start();
        var shown = Run("wait 1", "show");
        // Levels are expected in category order and then by number: both Easy levels come before
        // Normal_1.
        Assert.Equal(new[] { "Easy_1", "Easy_2", "Normal_1" }, Game.levelManagers.Select(l => l.code));
        // With no saved stars only the first category is open, since Normal needs 5 stars.
        Assert.True(Game.starToUnlock[LevelType.Easy]);
        Assert.False(Game.starToUnlock[LevelType.Normal]);
        Assert.Contains("fb: fb_mobile_activate_app", output.ToString());
        Assert.Contains("ad: banner", output.ToString());
        // A wait of 1 second is enough for the splash to be gone from the dump.
        Assert.DoesNotContain("Splash", shown);
        Assert.Contains("sounds playing: Theme", shown);
        Assert.Contains("listener volume: 1", shown);
    }
}

public class MenuPagesTests : Harness
{
    [Fact]
    public void MainMenuShowsCategoryRowsAndFollowsTheSavedStars()
    {
        Start();
        var shown = Run("wait 1", "show");
        // Progress reads finished levels over the category's level count, so "0 / 2" means neither
        // Easy level is done.
        Assert.Contains("Name \"Easy\"\n        Progress \"0 / 2\"", shown);
        Assert.Contains("Name \"Normal\"\n        Lock image lock\n        Bar image blank\n        Unlock \"5 Stars to Unlock\"", shown);
        Assert.DoesNotContain("Hard", shown);
        Assert.Contains("Coming Soon(Clone) \"Coming Soon\"", shown);
        Assert.Contains("Stars \"0\"", shown);

        // A 0.1 second hold before release finishes quickly enough for 3 stars; Menu then returns
        // to the main page for the second dump.
        Run("click Easy", "wait 0.1", "click 1", "wait 1", "touch", "wait 0.1", "release", "hit Player Finish", "wait 0.1", "click Menu", "wait 0.1");
        shown = Run("show");
        Assert.Contains("Progress \"1 / 2\"", shown);
        Assert.Contains("Stars \"3\"", shown);
    }

    [Fact]
    public void MuteIsSavedAndRestoredAtTheNextStart()
    {
        Start();
        Run("wait 1", "click Mute");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("is_muted"));

        // Reboot keeps PlayerPrefs, so the next Start reads is_muted back as 1 and sets the
        // listener volume to 0.
        Reboot();
        Start();
        var shown = Run("wait 1", "show");
        Assert.Contains("listener volume: 0", shown);
        Assert.Contains("Unmute image blank button", shown);
        Run("click Unmute");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("is_muted"));
    }

    [Fact]
    public void LevelSelectorShowsBestStarsAndReopensAfterALaterLevel()
    {
        Start();
        var shown = Run("wait 1", "click Easy", "wait 0.1", "show");
        Assert.Contains("Level Button(Clone) image blank button\n        Number \"1\"", shown);
        Assert.Contains("Level Button(Clone) image blank button\n        Number \"2\"", shown);

        // After level 2 the Menu button is expected to reopen the Easy level selector rather than
        // the main page.
        Run("click 2", "wait 1", "touch", "wait 0.2", "release", "hit Player Finish", "wait 0.1", "click Menu", "wait 1");
        shown = Run("show");
        Assert.DoesNotContain("Main Page", shown);
        Assert.Contains("Played Number \"2\"\n        3 Stars image stars", shown);
    }

    [Fact]
    public void ALevelButtonPlaysTheTransitionThenLoadsTheLevel()
    {
        Start();
        Run("wait 1", "click Easy", "wait 0.1", "click 1");
        // The click only starts the transition, so scene 0 stays active until the wait below lets
        // it finish.
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("scene 1 Level1", Run("wait 1"));
        Assert.Equal("Level 1", Text("Level"));
        Assert.Equal("Easy", Text("Category"));
    }
}
