/*
 * Plays the second easy level, and one bare camera, through Harness commands. It checks hazards
 * through active object counts, body velocities and rotations, animator flags and which sounds are
 * playing.
 */
using System.Linq;
using ProGrids;
using UnityEngine;
using Xunit;

/// <summary>Guns, bows, popper, key, crate, impacts, scenery and the ProGrids helpers.</summary>
public class HazardTests : Harness
{
    /// <summary>
    /// Count matches active objects by exact name. Loaded also requires a body at rest, which these
    /// checks use to mean a shot still waiting in its launcher.
    /// </summary>
    static int Count(string name) => Host.ActiveObjects().Count(g => g.name == name);
    static int Loaded(string name) => Host.ActiveObjects().Count(g => g.name == name && g.GetComponent<Rigidbody2D>().velocity == Vector2.zero);
    static float Volume(string sound) => AudioManager.instance.sounds.First(s => s.name == sound).source.volume;

    [Fact]
    public void GunsAndBowsFireHomeAndLoseTheirShotsOutOfBounds()
    {
        Open("Easy", 2);
        Run("touch", "wait 0.2");
        Assert.Equal(1, Loaded("Bullet(Clone)"));
        Run("release", "wait 1.5");
        Assert.True(Playing("Arrow"));
        Assert.True(Find("String").GetComponent<Animator>().GetBool("shoot"));
        var arrow = Find("Arrow(Clone)");
        Vector2 velocity = arrow.GetComponent<Rigidbody2D>().velocity;
        // The arrow's body rotation must equal the angle of its velocity, rounded to one decimal
        // place.
        Assert.Equal(Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg, arrow.GetComponent<Rigidbody2D>().rotation, 1);
        Run("hit Player Arrow(Clone)", "wait 0.02");
        Assert.True(Playing("ArrowHitBall"));
        Assert.Equal(1, Count("Arrow Hit(Clone)"));
        Assert.Null(Find("Arrow(Clone)"));
        Run("wait 0.3");
        Assert.False(Find("String").GetComponent<Animator>().GetBool("shoot"));
        Run("wait 1.1", "hit Crate Arrow(Clone)");
        Assert.True(Playing("ArrowHitCrate"));

        // A bullet that hits the crate is removed and leaves one hit effect. The snapshot taken
        // afterwards lets the next spawned bullet be picked out as the single newcomer.
        int bullets = Count("Bullet(Clone)");
        Run("hit Crate Bullet(Clone)", "wait 0.02");
        Assert.Equal(bullets - 1, Count("Bullet(Clone)"));
        Assert.Equal(1, Count("Bullet Hit(Clone)"));
        var seen = Host.ActiveObjects().Where(g => g.name == "Bullet(Clone)").ToList();
        Run("wait 1.1");
        var added = Host.ActiveObjects().Where(g => g.name == "Bullet(Clone)").Except(seen).Single();
        // The new bullet appears 0.6 units along the gun's own x axis from its position. It starts
        // moving only after a further 1.1 s.
        Assert.Equal(Find("Gun").transform.position + Find("Gun").transform.rotation * new Vector3(0.6f, 0), added.transform.position);
        Run("wait 1.1");
        Assert.NotEqual(Vector2.zero, added.GetComponent<Rigidbody2D>().velocity);
        Run("wait 2");
        // After two more seconds, every remaining bullet and arrow lies between y -8 and 10.
        Assert.All(Host.ActiveObjects().Where(g => g.name == "Bullet(Clone)" || g.name == "Arrow(Clone)"),
            g => Assert.InRange(g.transform.position.y, -8, 10));
        Assert.InRange(Find("Gun").GetComponent<Rigidbody2D>().rotation, -46, -44);
        // Both vectors have unit length, so a cross product under 0.05 puts the bow's right axis
        // within about 2.9 degrees of the line to the ball, pointing either towards it or away
        // from it.
        Vector2 toBall = ((Vector2)(Find("Red Ball(Clone)").transform.position - Find("Bow").transform.position)).normalized;
        Assert.True(Vector3.Cross(toBall, Find("Bow").transform.right).magnitude < 0.05f);

        // Opening the hint card stops both launchers turning. After Close, each holds exactly one
        // shot at rest again.
        Run("click Hint", "wait 0.1");
        Assert.Equal(0, Find("Gun").GetComponent<Rigidbody2D>().angularVelocity);
        Assert.Equal(0, Find("Bow").GetComponent<Rigidbody2D>().angularVelocity);
        Run("click Close", "wait 1.2");
        Assert.Equal((1, 1), (Loaded("Bullet(Clone)"), Loaded("Arrow(Clone)")));
    }

    [Fact]
    public void PopperKeyCrateAndImpactsMakeTheirEffects()
    {
        Open("Easy", 2);
        Run("touch", "wait 0.2", "release", "hit Player Key");
        Assert.True(Playing("Swing"));
        Run("wait 1");
        Assert.Null(Find("Key Sprite"));
        Assert.Null(Find("Glow"));
        Assert.Equal(90, Find("Gate").GetComponent<Rigidbody2D>().rotation, 1);
        Run("hit Player Key");
        Assert.Equal(1, Count("Key Particles(Clone)"));

        // A crate hit with 2 plays none of the wood sounds. Single then checks that a hit with 20
        // plays exactly one of the three, at volume 0.2.
        Run("hit Crate Popper 2");
        Assert.DoesNotContain(new[] { "WoodDrop1", "WoodDrop2", "WoodDrop3" }, Playing);
        Run("hit Crate Popper 20");
        Assert.Equal(0.2f, Volume(new[] { "WoodDrop1", "WoodDrop2", "WoodDrop3" }.Single(Playing)), 3);

        // Impacts of 5 and 1 play no ball-hit sound, 3 plays BallHit3 at 0.8, and 7 followed by 30
        // leaves BallHit2 playing.
        Run("hit Player AutoRotate 5", "hit Player AutoRotate 1");
        Assert.DoesNotContain(new[] { "BallHit1", "BallHit2", "BallHit3" }, Playing);
        Run("hit Player AutoRotate 3");
        Assert.True(Playing("BallHit3"));
        Assert.Equal(0.8f, Volume("BallHit3"), 3);
        Run("hit Player AutoRotate 7", "hit Player AutoRotate 30");
        Assert.True(Playing("BallHit2"));
        Assert.Equal(0.8f, Volume("BallHit1"), 3);

        Run("hit Player Popper", "wait 0.02");
        Assert.True(Playing("BallonPop"));
        Assert.False(Find("Red Ball(Clone)").GetComponent<SpriteRenderer>().enabled);
        Assert.True(Find("Failed").activeSelf);
        var colours = Find("Pop Particles(Clone)").GetComponent<ParticleSystem>().main.startColor;
        Assert.Equal((1f, 0.5f), (colours.colorMin.r, colours.colorMax.g));
    }

    [Fact]
    public void CloudsDriftTheFinishLineSpinsAndTransitionsChangeScenes()
    {
        Open("Easy", 2);
        Assert.Null(Find("Fade"));
        Assert.False(Find("Transition").GetComponent<UnityEngine.UI.Image>().enabled);
        // The cloud holds still for the first 4 s and has moved by 5.1 s.
        var cloud = Find("Cloud 1").transform.position;
        Run("wait 4");
        Assert.Equal(cloud, Find("Cloud 1").transform.position);
        Run("wait 1.1");
        Assert.NotEqual(cloud, Find("Cloud 1").transform.position);
        float spin = Find("Finish Line").transform.eulerAngles.y;
        Run("wait 0.2");
        // The finish line turns 18 degrees in 0.2 s, that is 90 degrees per second, and stays put
        // while paused.
        Assert.Equal(spin + 18, Find("Finish Line").transform.eulerAngles.y, 1);
        Run("pause", "wait 0.2");
        Assert.Equal(spin + 18, Find("Finish Line").transform.eulerAngles.y, 1);

        Reboot();
        // Five saved stars, the total at which LevelTests sees Normal marked unlocked, opens
        // Normal 1. Firing the Out trigger then loads the menu within 0.6 s.
        PlayerPrefs.SetInt("Easy_1", 5);
        Open("Normal", 1);
        Find("CinemachineOut").GetComponent<Animator>().SetTrigger("Out");
        Assert.Contains("scene 0 Menu", Run("wait 0.6"));
    }

    [Fact]
    public void ProGridsHelpersFindTransformsSumAndTellWhatACameraSees()
    {
        var a = new GameObject("A").transform;
        Assert.True(new[] { a }.Contains(a));
        Assert.False(new Transform[0].Contains(a));
        Assert.Equal(6, new Vector3(1, 2, 3).Sum());
        // The camera sits 10 units in front of the origin with aspect 1. A point at (4, -4) is
        // inside the view, one at x 6 is outside it, and one at z -11 is behind the camera.
        var camera = new GameObject("Camera").AddComponent<Camera>();
        (camera.aspect, camera.transform.position) = (1, new Vector3(0, 0, -10));
        Assert.True(camera.InFrustum(new Vector3(4, -4, 0)));
        Assert.False(camera.InFrustum(new Vector3(6, 0, 0)));
        Assert.False(camera.InFrustum(new Vector3(0, 0, -11)));
    }
}
