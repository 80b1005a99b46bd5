/*
 * Tests the gameplay rules at two levels. Machine builds one ObjectManager in a bench scene and
 * Drive steps it frame by frame, checking how each TransformType moves between its limits and how
 * the multipliers and flags change its speed and direction. The later tests open real levels
 * through the harness to check the timer's stars, best-score saving, category unlock thresholds
 * and the out-of-bounds failure.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The rules the level jobs rest on: each machine type, the timer's stars, best scores,
/// unlocks and bounds.</summary>
public class RuleTests : Harness
{
    /// <summary>
    /// Builds a one-object scene: the machine sits at (1, 2), Hinge gets a dynamic body with joint
    /// limits and every other type gets a kinematic body. Multipliers default to 100 and 50, and
    /// setup can change them before the scene loads; manager is set only inside that builder, so it
    /// is null until Host.Load has run it.
    /// </summary>
    ObjectManager Machine(TransformType type, float min, float max, Action<ObjectManager> setup = null)
    {
        ObjectManager manager = null;
        int bench = Host.AddScene("Bench", () =>
        {
            var go = new GameObject("Machine");
            go.transform.position = new Vector3(1, 2);
            go.AddComponent<Rigidbody2D>().bodyType = type == TransformType.Hinge ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
            if (type == TransformType.Hinge) go.AddComponent<HingeJoint2D>().limits = new JointAngleLimits2D { min = min, max = max };
            manager = go.AddComponent<ObjectManager>();
            (manager.transformType, manager.minValue, manager.maxValue) = (type, min, max);
            (manager.positiveMultiplier, manager.negativeMultiplier) = (100, 50);
            setup?.Invoke(manager);
        });
        Host.Load(bench);
        return manager;
    }

    /// <summary>
    /// Calls changeValue once per frame and advances one frame each time, treating a frame as 0.02
    /// s: 1 second is 50 frames and 0.02 is one frame.
    /// </summary>
    static void Drive(ObjectManager machine, bool pressed, float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.02); i++)
        {
            machine.changeValue(pressed);
            Host.Frame();
        }
    }

    static Rigidbody2D Body(ObjectManager machine) => machine.GetComponent<Rigidbody2D>();

    [Fact]
    public void PlatformsAndArmsStayInTheirRangeAndStopAtItsEnds()
    {
        var platform = Machine(TransformType.MovingPlatform, -1, 2, m => (m.vertical, m.positiveMultiplier, m.negativeMultiplier) = (true, 2, 1));
        // The range is offset by the start position on the moving axis: with y = 2, -1 and 2
        // become 1 and 4.
        Assert.Equal((1f, 4f), (platform.minValue, platform.maxValue));
        Drive(platform, true, 0.02f);
        Assert.True(platform.isMoving);
        // At 2 units per second, y goes from 2 to 4 in 1 second and is clamped there, so x stays 1
        // and movement stops.
        Drive(platform, true, 1);
        Assert.Equal(new Vector2(1, 4), Body(platform).position);
        Assert.False(platform.isMoving);
        // On release it goes back at the negative rate of 1 per second: 4 - 1 = 3.
        Drive(platform, false, 1);
        Assert.Equal(3, Body(platform).position.y, 3);

        // isNegative swaps the directions: released raises the arm at 50 degrees per second to 50,
        // and pressing brings it back to the minimum of 0, where it stops.
        var arm = Machine(TransformType.Auto, 0, 90, m => m.isNegative = true);
        Drive(arm, false, 1);
        Assert.Equal(50, Body(arm).rotation, 1);
        Drive(arm, true, 1);
        Assert.Equal(0, Body(arm).rotation, 1);
        Assert.False(arm.isMoving);
    }

    [Fact]
    public void HingeStopsAtItsLimitHoldsOnTopAndRestsWithoutReturnForce()
    {
        // holdOnTop freezes rotation once the limit is reached; the joint angle then reads -30
        // while isMax is true.
        var hinge = Machine(TransformType.Hinge, -30, 30, m => m.holdOnTop = true);
        Drive(hinge, true, 1);
        Assert.True(hinge.isMax);
        Assert.False(hinge.isMoving);
        Assert.True(Body(hinge).freezeRotation);
        Assert.Equal(-30, hinge.GetComponent<HingeJoint2D>().jointAngle, 1);
        // A single released frame unfreezes the hinge and sets it moving again.
        Drive(hinge, false, 0.02f);
        Assert.False(Body(hinge).freezeRotation);
        Assert.True(hinge.isMoving);

        // With a negative multiplier of 0 there is no return force, so after reaching the upper
        // limit the hinge stays still once released.
        var negative = Machine(TransformType.Hinge, -30, 30, m => (m.isNegative, m.negativeMultiplier) = (true, 0));
        Drive(negative, true, 1);
        Assert.Equal(JointLimitState2D.UpperLimit, negative.GetComponent<HingeJoint2D>().limitState);
        Assert.True(negative.isMax);
        Drive(negative, false, 0.5f);
        Assert.False(negative.isMoving);
    }

    [Fact]
    public void SpinnersPauseInTheirChosenStateAndShuttlesTurnAtTheEnds()
    {
        // A pauseable spinner turns at the positive rate of 100 while pressed, and one released
        // frame applies the negative rate of 0, which stops it.
        var spinner = Machine(TransformType.AutoRotate, 0, 0, m => (m.pauseable, m.negativeMultiplier) = (true, 0));
        Drive(spinner, true, 0.5f);
        Assert.Equal(100, Body(spinner).angularVelocity);
        Assert.True(spinner.isMoving);
        Drive(spinner, false, 0.02f);
        Assert.Equal(0, Body(spinner).angularVelocity);
        Assert.False(spinner.isMoving);
        // With isNegative the pressed spinner uses the negative rate of 50 instead.
        var inverted = Machine(TransformType.AutoRotate, 0, 0, m => (m.pauseable, m.isNegative) = (true, true));
        Drive(inverted, true, 0.02f);
        Assert.Equal(50, Body(inverted).angularVelocity);

        // Starting at x = 1, the range becomes 0 to 2. isNegative heads toward 0 first at 5 per
        // second, reaching it after 0.2 s, then turns for 0.3 s: 0 + 1.5 = 1.5.
        var shuttle = Machine(TransformType.AutoMoving, -1, 1, m => (m.isNegative, m.positiveMultiplier, m.negativeMultiplier) = (true, 5, 5));
        Drive(shuttle, false, 0.2f);
        Assert.Equal(0, Body(shuttle).position.x, 3);
        Drive(shuttle, false, 0.3f);
        Assert.Equal(1.5f, Body(shuttle).position.x, 3);
        // Without isNegative it reaches 2 after 0.2 s, then comes back 1.5 to 0.5.
        var forward = Machine(TransformType.AutoMoving, -1, 1, m => (m.positiveMultiplier, m.negativeMultiplier) = (5, 5));
        Drive(forward, false, 0.5f);
        Assert.Equal(0.5f, Body(forward).position.x, 3);
    }

    [Fact]
    public void TimerStopsAtItsMaximumAndEachPassedThresholdCostsAStar()
    {
        Open("Easy", 1);
        // Holding for 7 seconds passes every threshold: the timer stops at 6, no star markers
        // remain and the slider keeps one child.
        Run("touch", "wait 7", "release");
        var control = ControlManager.instance;
        Assert.Equal(6, control.time, 1);
        Assert.Empty(control.stars);
        Assert.Equal(1, control.slider.transform.childCount);
        Run("hit Player Finish", "wait 0.1");
        Assert.True(Find("1 Star").activeSelf);
        // At least one star is still awarded, and the logged Score matches it.
        Assert.Contains("fb: fb_mobile_level_achieved 1 fb_level=Easy_1 Score=1 fb_success=1", output.ToString());
    }

    [Fact]
    public void OnlyABetterResultIsSaved()
    {
        PlayerPrefs.SetInt("Easy_1", 2);
        Open("Easy", 1);
        // This 1-star run does not replace the saved 2; the quick retry's 3 stars do.
        Run("touch", "wait 7", "release", "hit Player Finish", "wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("Easy_1"));
        Run("click Retry", "wait 0.1", "touch", "wait 0.2", "release", "hit Player Finish", "wait 0.1");
        Assert.Equal(3, PlayerPrefs.GetInt("Easy_1"));
    }

    [Fact]
    public void CategoriesUnlockAtTheirStarThresholdsAndStayUnlocked()
    {
        // Each pair is a saved star count and how many categories should open: 4 opens only Easy,
        // while 5, 60, 100 and 140 open one more category each.
        foreach (var (stars, unlocked) in new[] { (4, 1), (5, 2), (60, 3), (100, 4), (140, 5) })
        {
            Reboot();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("Easy_1", stars);
            Start();
            for (int i = 0; i < 5; i++) Assert.Equal(i < unlocked, Game.starToUnlock[(LevelType)i]);
        }
        // The preferences are not cleared here, so Master stays open from the 140-star round even
        // with the count now at 0.
        Reboot();
        PlayerPrefs.SetInt("Easy_1", 0);
        Start();
        Assert.True(Game.starToUnlock[LevelType.Master]);
    }

    [Fact]
    public void TheBallFailsPastTheLeftRightAndBottomBoundsOnly()
    {
        Open("Easy", 2);
        // Moving the ball far up does not end the level; the Post Scene is absent.
        Run("touch", "wait 0.2", "release", "move Player 0 20", "wait 0.1");
        Assert.False(Find("Post Scene") != null);
        // The left, right and bottom positions each fail the level, and Retry resets it before the
        // next place is tried.
        foreach (var place in new[] { "-9 0", "9 0", "0 -7" })
        {
            Run($"move Player {place}", "wait 0.1");
            Assert.True(Find("Failed").activeSelf);
            Run("click Retry", "wait 0.1");
        }
    }
}
