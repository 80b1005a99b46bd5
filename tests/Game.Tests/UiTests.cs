/*
 * Checks the in-level interface through the harness: the ball picker card and the saved ball
 * choice, the zoom buttons that raise or lower Cinemachine camera priorities, lens sizes scaled to
 * the screen's aspect in portrait and landscape, cameras that follow the ball in levels that ask
 * for it, and cards that stop physics and close with a tint fade.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The ball picker, the cameras and the pop-up cards.</summary>
public class UiTests : Harness
{
    static CinemachineVirtualCamera Camera(string name) => Find(name).GetComponent<CinemachineVirtualCamera>();

    [Fact]
    public void ChoosingABallSavesItAndReloadsTheLevelWithIt()
    {
        Open("Easy", 1);
        // Opening the card lists one button per ball and stops the level's physics simulation.
        var shown = Run("click Choose Ball", "wait 0.1", "show");
        Assert.Contains("Ball Button(Clone) image blank button\n        Icon image red ball", shown);
        Assert.Contains("Ball Button(Clone) image blank button\n        Icon image blue ball", shown);
        Assert.Equal(160, ((RectTransform)Find("Balls").transform).rect.height);
        Assert.False(Find("Hinge").GetComponent<Rigidbody2D>().simulated);

        // The second button is ball index 1; choosing it saves the index and reloads scene 1 with
        // the blue ball and its icon.
        Assert.Contains("scene 1 Level1", Run("click Ball Button(Clone) 2", "wait 0.1"));
        Assert.Equal(1, PlayerPrefs.GetInt("ballIndex"));
        Assert.NotNull(Find("Blue Ball(Clone)"));
        Assert.Equal("blue ball", Find("Ball Icon").GetComponent<Image>().sprite.name);
        // The saved index is read again at the next Start.
        Reboot();
        Start();
        Assert.Equal("Blue Ball", Game.ball.gameObject.name);
    }

    [Fact]
    public void ZoomSwitchesTheSecondaryCameraAndLensesFitTheScreen()
    {
        Open("Easy", 1);
        // Zoom In lifts the secondary camera's priority to 11, and Zoom Out drops it back to 1.
        Run("click Zoom In");
        Assert.Equal(11, Camera("CM Secondary").Priority);
        Run("click Zoom Out");
        Assert.Equal(1, Camera("CM Secondary").Priority);
        // Portrait size 5 is scaled by the 750/1334 reference aspect over the 1080/1920 screen
        // aspect: 5 × 0.5622 / 0.5625 ≈ 4.997.
        Assert.Equal(5 * (750f / 1334) / (1080f / 1920), Camera("CM Main").m_Lens.OrthographicSize, 4);
        Assert.Null(Find("Full Screen"));

        Reboot();
        // In landscape the landscape secondary camera takes priority 11, and the secondary size
        // uses the inverse reference aspect: 8 × 1.7787 / 0.5625 ≈ 25.3.
        Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
        Open("Easy", 1);
        Run("click Zoom In");
        Assert.Equal((1, 11), (Camera("CM Secondary").Priority, Camera("CM Landscape Secondary").Priority));
        Assert.Equal(8 * (1334f / 750) / (1080f / 1920), Camera("CM Secondary").m_Lens.OrthographicSize, 4);
    }

    [Fact]
    public void CamerasFollowTheBallWhereTheLevelSaysSo()
    {
        // 5 stars open Normal, whose first level has a Full Screen object and follows the ball.
        PlayerPrefs.SetInt("Easy_1", 5);
        Open("Normal", 1);
        Assert.NotNull(Find("Full Screen"));
        Run("touch", "wait 0.2", "release", "move Player 2 3", "wait 0.1");
        // Both main cameras move to the ball's position with z set to -1.
        Assert.Equal(new Vector3(2, 3, -1), Find("CM Main").transform.position);
        Assert.Equal(new Vector3(2, 3, -1), Find("CM Landscape").transform.position);
    }

    [Fact]
    public void CardsPauseTheLevelAndCloseWithTheirTint()
    {
        Open("Easy", 1);
        Run("touch", "wait 0.5", "release", "wait 0.1");
        Assert.True(Playing("Clicking"));
        // Opening a card stops the clicking sound and the physics, and shows the dark tint.
        Run("click Hint");
        Assert.False(Playing("Clicking"));
        Assert.False(Find("Hinge").GetComponent<Rigidbody2D>().simulated);
        Assert.True(Find("Dark Tint").activeSelf);
        // Close removes the card at once and resumes physics, but the tint takes about 0.3 s to
        // fade out.
        Run("wait 0.1", "click Close");
        Assert.Null(Find("Hint Card"));
        Assert.True(Find("Hinge").GetComponent<Rigidbody2D>().simulated);
        Run("wait 0.3");
        Assert.Null(Find("Dark Tint"));

        Run("click Choose Ball", "wait 0.1");
        // Pause and Unpause on the tint set the time scale to 0 and back to 1.
        Find("Dark Tint").SendMessage("Pause");
        Assert.Equal(0, Time.timeScale);
        Find("Dark Tint").SendMessage("Unpause");
        Assert.Equal(1, Time.timeScale);
        // The ball card is still present 0.1 s after Close and is gone, along with the tint, 0.2 s
        // later.
        Run("click Close", "wait 0.1");
        Assert.NotNull(Find("Ball Card"));
        Run("wait 0.2");
        Assert.Null(Find("Ball Card"));
        Assert.Null(Find("Dark Tint"));
    }
}
