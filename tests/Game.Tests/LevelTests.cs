/*
 * Opens early levels and holds, releases, moves and finishes through Harness commands. It checks
 * the physics bodies, joints, the timer slider and sounds, then which scene each button loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Harness
{
    static Rigidbody2D Body(string name) => Find(name).GetComponent<Rigidbody2D>();

    [Fact]
    public void HoldingDrivesEveryMachineAndFillsTheTimer()
    {
        Open("Easy", 1);
        Assert.Equal(new Vector2(-3, 2), Body("Red Ball(Clone)").position);
        Run("wait 1");
        Assert.Equal(0, Body("Hinge").rotation, 3);
        Assert.Equal(new Vector2(2, -1), Body("MovingPlatform").position);

        // Two seconds of holding drive the hinge to its -60 degree limit and the auto part to 90.
        // The platform goes from x 2 to about 3.9, and the slider fills to about the seconds held,
        // out of 6.
        Run("touch", "wait 2");
        Assert.Equal(JointLimitState2D.LowerLimit, Find("Hinge").GetComponent<HingeJoint2D>().limitState);
        Assert.Equal(-60, Find("Hinge").GetComponent<HingeJoint2D>().jointAngle, 1);
        Assert.Equal(90, Body("Auto").rotation, 1);
        Assert.InRange(Body("MovingPlatform").position.x, 3.8f, 4f);
        var slider = Find("Slider").GetComponent<Slider>();
        Assert.Equal(6, slider.maxValue);
        Assert.InRange(slider.value, 1.85f, 1.95f);
        Assert.Equal(2, slider.transform.childCount);
        Assert.True(Playing("Pop"));
        Assert.True(Playing("Clicking"));
        Assert.True(AudioManager.instance.sounds.First(s => s.name == "Clicking").source.pitch > 1.7f);

        // Releasing for 3 s sends each machine back: the hinge goes to its upper limit, the auto
        // part to 0, and the platform to about x 0.9.
        Run("release", "wait 3");
        Assert.Equal(JointLimitState2D.UpperLimit, Find("Hinge").GetComponent<HingeJoint2D>().limitState);
        Assert.Equal(0, Body("Auto").rotation, 1);
        Assert.InRange(Body("MovingPlatform").position.x, 0.8f, 1f);
        Assert.True(AudioManager.instance.sounds.First(s => s.name == "Clicking").source.pitch < 0.9f);
    }

    [Fact]
    public void WinningSavesTheBestStarsAndNextFollowsTheLevelOrder()
    {
        Open("Easy", 1);
        Run("touch", "wait 2", "release", "hit Player Finish", "wait 0.1");
        Assert.True(Playing("Win"));
        Assert.True(Find("2 Stars").activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("Easy_1"));
        Assert.Contains("scene 2 Level2", Run("click Next", "wait 1"));

        Run("touch", "wait 0.2", "release", "hit Player Finish", "wait 0.1");
        // With 2 stars saved for level 1, the total reaches 5 here, and starToUnlock marks Normal
        // open.
        Assert.Equal(5, Game.getTotalStar());
        Assert.True(Game.starToUnlock[LevelType.Normal]);
        Assert.Contains("scene 3 Level3", Run("click Next", "wait 1"));
        Assert.Contains("scene 0 Menu", Run("touch", "wait 0.2", "release", "hit Player Finish", "wait 0.1", "click Next", "wait 1"));
    }

    [Fact]
    public void LeavingTheBoundsFailsAndRetrySkipsTheTap()
    {
        Open("Easy", 2);
        Run("touch", "wait 0.2", "release", "move Player 0 -7", "wait 0.1");
        Assert.True(Playing("Lost"));
        Assert.True(Find("Failed").activeSelf);
        // After a fail, Next refuses the click. Retry reloads the same level with the tap overlay
        // hidden and the gun already simulated.
        Assert.Contains("button Next is not interactable", Run("click Next"));

        Assert.Contains("scene 2 Level2", Run("wait 0.1", "click Retry", "wait 0.1"));
        Assert.False(Find("TapToStart").GetComponent<Image>().enabled);
        Assert.True(Body("Gun").simulated);
        Assert.Contains("scene 0 Menu", Run("move Player 9 0", "wait 0.2", "click Menu", "wait 0.1"));
    }
}
