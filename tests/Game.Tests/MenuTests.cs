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
        Assert.Equal(new[] { "Easy_1", "Easy_2", "Normal_1" }, Game.levelManagers.Select(l => l.code));
        Assert.True(Game.starToUnlock[LevelType.Easy]);
        Assert.False(Game.starToUnlock[LevelType.Normal]);
        Assert.Contains("fb: fb_mobile_activate_app", output.ToString());
        Assert.DoesNotContain("Splash", shown);
        Assert.Contains("sounds playing: Theme", shown);
        Assert.Contains("listener volume: 1", shown);
    }
}
