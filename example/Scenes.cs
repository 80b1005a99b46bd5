// The game's scenes as Unity would load them from scene files (which are not written): every object,
// child order, tag, field, button wiring and animation event that the scripts look up, plus the
// prefabs and blank sounds. Scene 0 is the menu; 1 and 2 are levels 1 and 2 of the first category,
// 3 is level 1 of the second.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds every object the game's scripts look up, in place of scene files. Register must run
/// before any scene loads, because the scene builders use the prefabs and clips it stores in the
/// static fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: clips and the AudioManager's sounds are paired by index, so a name's position
    /// here is its clip's position in clips.
    /// </summary>
    static readonly string[] soundNames =
    {
        "Theme", "Click", "Clicking", "Pop", "Win", "Lost", "BallonPop", "Arrow", "ArrowHitBall", "ArrowHitCrate", "Swing",
        "WoodDrop1", "WoodDrop2", "WoodDrop3", "BallHit1", "BallHit2", "BallHit3", "BallToSoil"
    };

    /// <summary>
    /// Filled once by Register and shared by every load of every scene; the scene builders only
    /// refer to these prefabs and never rebuild them.
    /// </summary>
    static AudioClip[] clips;
    static GameObject[] balls;
    static GameObject category, lockedCategory, comingSoon, levelButton, ballButton, star, bullet, arrow;
    static GameObject starsEffect, popParticles, keyParticles, bulletHit, arrowHit;

    /// <summary>Makes the prefabs and registers scenes 0 to 3; the menu's GameManager asks the clock at
    /// clockUrl.</summary>
    public static void Register(string clockUrl)
    {
        // Length is samples over frequency. Theme gets 44100 × 120 samples at 44100 Hz, which is
        // 120 seconds; every other sound gets 22050 samples, half a second, so Show stops listing
        // a one-shot sound 0.5 s after it starts.
        clips = soundNames.Select(n => AudioClip.Create(n, n == "Theme" ? 44100 * 120 : 22050, 1, 44100, false)).ToArray();
        // Red comes first and Blue second, and the menu's ballManagers keep this order.
        balls = new[] { Ball("Red Ball", new Color(1, 0, 0), new Color(1, 0.5f, 0)), Ball("Blue Ball", new Color(0, 0, 1), new Color(0, 1, 1)) };
        category = Prefab("Category");
        category.AddComponent<Image>();
        category.AddComponent<Button>();
        // The row's name, progress and slider fields point at the children made next.
        var row = category.AddComponent<UILevelCategory>();
        row.category = Text("Name", category);
        row.lvlProgression = Text("Progress", category);
        row.slider = Make("Slider", category).AddComponent<Slider>();
        lockedCategory = Prefab("Locked Category");
        Text("Name", lockedCategory);
        Picture("Lock", lockedCategory, "lock");
        Picture("Bar", lockedCategory, null);
        Text("Unlock", lockedCategory);
        comingSoon = Prefab("Coming Soon");
        comingSoon.AddComponent<TextMeshProUGUI>().text = "Coming Soon";
        levelButton = Prefab("Level Button");
        levelButton.AddComponent<Image>();
        levelButton.AddComponent<Button>();
        // The level button's labels and star pictures start inactive.
        Text("Number", levelButton, "", false);
        Text("Played Number", levelButton, "", false);
        foreach (var n in new[] { "1 Star", "2 Stars", "3 Stars" }) Picture(n, levelButton, "stars", false);
        ballButton = Prefab("Ball Button");
        ballButton.AddComponent<Image>();
        ballButton.AddComponent<Button>();
        Picture("Icon", ballButton, null);
        star = Prefab("Star");
        star.AddComponent<Image>().sprite = new Sprite { name = "star" };
        starsEffect = Effect("Stars Effect");
        popParticles = Effect("Pop Particles");
        keyParticles = Effect("Key Particles");
        bulletHit = Effect("Bullet Hit");
        arrowHit = Effect("Arrow Hit");
        bullet = Prefab("Bullet");
        bullet.transform.localPosition = new Vector3(0.6f, 0);
        bullet.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        bullet.AddComponent<CircleCollider2D>();
        // The gun's bullet and the bow's arrow each get their own hit effect prefab.
        bullet.AddComponent<ShootGun>().hit = bulletHit;
        arrow = Prefab("Arrow");
        arrow.tag = "Arrow";
        arrow.transform.localPosition = new Vector3(0.5f, 0);
        arrow.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        arrow.AddComponent<BoxCollider2D>();
        arrow.AddComponent<ShootArrow>().hit = arrowHit;

        // Scenes are registered in index order: Menu, Level1, Level2, Level3. Each entry is a
        // builder, so every load runs it again and makes fresh objects.
        Host.AddScene("Menu", () => Menu(clockUrl));
        // Only Level3 passes follow as true.
        Host.AddScene("Level1", () => Level(false, Level1));
        Host.AddScene("Level2", () => Level(false, Level2));
        Host.AddScene("Level3", () => Level(true, Level3));
    }

    static void Menu(string clockUrl)
    {
        var game = Make("GameManager").AddComponent<GameManager>();
        game.timeServerUrl = clockUrl;
        // Each LevelManager ties a scene index to a category, code and number. Normal_1 points at
        // scene 3, which Level3 builds, and the Easy entries point at scenes 2 and 1.
        game.levelManagers = new List<LevelManager>
        {
            new LevelManager { sceneIndex = 3, levelType = LevelType.Normal, code = "Normal_1", lvlNumber = 1 },
            new LevelManager { sceneIndex = 2, levelType = LevelType.Easy, code = "Easy_2", lvlNumber = 2 },
            new LevelManager { sceneIndex = 1, levelType = LevelType.Easy, code = "Easy_1", lvlNumber = 1 }
        };
        game.ballManagers = balls.Select(b => new BallManager { gameObject = b }).ToList();
        // Sound i takes clips[i]. Only Theme and Clicking loop; the others stop after their half
        // second.
        Make("AudioManager").AddComponent<AudioManager>().sounds = soundNames.Select((n, i) => new Sound
        {
            name = n, clip = clips[i], volume = 1, pitch = 1, loop = n == "Theme" || n == "Clicking"
        }).ToArray();

        var canvas = Make("Canvas");
        var mainPage = Make("Main Page", canvas);
        var menu = Make("Categories", mainPage).AddComponent<UIMainMenuManager>();
        // The star counter sits on the Stars label of the main page.
        Text("Stars", mainPage).gameObject.AddComponent<StarCount>();
        var sound = Make("Menu Sound", mainPage).AddComponent<MainMenuSound>();
        // Both sound buttons start inactive. Each click calls Mute or Unmute on the menu sound,
        // hides the pressed button and shows the other one.
        var mute = Button("Mute", mainPage, false);
        var unmute = Button("Unmute", mainPage, false);
        mute.onClick.AddListener(() => { sound.Mute(); mute.gameObject.SetActive(false); unmute.gameObject.SetActive(true); });
        unmute.onClick.AddListener(() => { sound.Unmute(); unmute.gameObject.SetActive(false); mute.gameObject.SetActive(true); });
        // The level selector page starts inactive, and its Levels object gets the level button
        // prefab.
        var selectorPage = Make("Level Selector Page", canvas, false);
        var selector = Make("Levels", selectorPage).AddComponent<UILevelSelectorManager>();
        selector.levelButton = levelButton;
        // The main menu script gets both pages, the three row prefabs and the two sound buttons.
        menu.lvlCategory = category;
        menu.lockedLvlCategory = lockedCategory;
        menu.comingSoon = comingSoon;
        menu.levelSelector = selector.gameObject;
        menu.levelSelectorPage = selectorPage;
        menu.mainMenuPage = mainPage;
        menu.mute = mute.gameObject;
        menu.unmute = unmute.gameObject;

        var splash = Make("Splash", canvas);
        splash.AddComponent<Image>().sprite = new Sprite { name = "logo" };
        splash.AddComponent<SplashController>();
        // A null parameter makes the event fire when the animator starts: half a second after the
        // splash becomes active, DisableActive is sent to it.
        splash.AddComponent<Animator>().AddEvent(null, null, 0.5f, "DisableActive");
        // Every scene ends its canvas with a Transition object.
        Transition(canvas);
    }

    /// <summary>
    /// This is the frame shared by every level. The ControlManager, cameras and Finish come first;
    /// then machines adds the level's own objects, given root and control; then the canvas UI
    /// follows. So the hint, ball picker and post-game objects exist in every level.
    /// </summary>
    static void Level(bool follow, Action<GameObject, ControlManager> machines)
    {
        var root = Make("ControlManager");
        var control = root.AddComponent<ControlManager>();
        control.isFollow = follow;
        // The ball marker is a bare transform at (-3, 2), not one of the ball prefabs.
        control.ball = Make("Ball Marker").transform;
        control.ball.position = new Vector3(-3, 2);
        control.explosion = starsEffect;
        control.star = star;
        control.maxTime = 4;
        control.stars = new List<float> { 30, 60 };
        control.leftOffset = -8;
        control.rightOffset = 8;
        control.bottomOffset = -6;
        control.topOffset = 10;
        control.hints = new List<AutoControl>();
        // Priorities are 10 for the main camera, 2 for landscape and 1 for both secondaries. Sizes
        // are 5 for the main pair and 8 for the secondaries.
        control.cinemachine = Camera("CM Main", 10, 5);
        control.cinemachineSecondary = Camera("CM Secondary", 1, 8);
        control.cinemachineLandscape = Camera("CM Landscape", 2, 5);
        control.cinemachineLandscapeSecondary = Camera("CM Landscape Secondary", 1, 8);
        // Finish has a trigger collider, so Contact with it sends OnTriggerEnter2D to both objects
        // instead of a collision.
        var finish = Make("Finish");
        finish.tag = "Finish";
        finish.transform.position = new Vector3(5, -2);
        finish.AddComponent<BoxCollider2D>().isTrigger = true;
        machines(root, control);

        var canvas = Make("Canvas");
        var tap = Make("TapToStart", canvas);
        tap.AddComponent<Image>();
        Text("Tap", tap, "Tap To Start");
        Text("Level", tap);
        Text("Category", tap);
        var slider = Make("Slider", canvas);
        ((RectTransform)slider.transform).sizeDelta = new Vector2(600, 40);
        control.slider = slider.AddComponent<Slider>();

        var tint = Make("Dark Tint", canvas, false);
        tint.AddComponent<Image>();
        tint.AddComponent<UIDarkTint>();
        // The helper has already set isOpened to true, so a later SetBool false is a change and
        // fires the event: 0.25 s after it, Disable is sent to the tint.
        Animator(tint).AddEvent("isOpened", false, 0.25f, "Disable");
        // The hint card's close button, labels and start button are its children, and
        // HintController sits on the card itself.
        var hintCard = Card("Hint Card", canvas, tint);
        var close = Button("Close", hintCard);
        Text("Count", hintCard);
        Text("Cost", hintCard);
        Text("Label", Button("More Hints", hintCard).gameObject);
        Button("Start Hint", hintCard);
        hintCard.AddComponent<HintController>();
        // The Hint button's openCard gets the tint, the card and the card's close button.
        Opener(Button("Hint", canvas), tint, hintCard, close);
        var ballCard = Card("Ball Card", canvas, tint);
        var closePicker = Button("Close", ballCard);
        // The picker's field is named Button and takes the ball button prefab.
        Make("Balls", ballCard).AddComponent<UIBallPicker>().Button = ballButton;
        Opener(Button("Choose Ball", canvas), tint, ballCard, closePicker);
        Make("Ball Icon", canvas).AddComponent<Image>().gameObject.AddComponent<BallSprite>();
        // The zoom buttons call the ControlManager's camera switches directly; Full Screen gets no
        // listener here.
        Button("Zoom In", canvas).onClick.AddListener(control.toSecondaryCamera);
        Button("Zoom Out", canvas).onClick.AddListener(control.toMainCamera);
        Button("Full Screen", canvas);

        control.postScene = Make("Post Scene", canvas, false);
        control.postScene.AddComponent<Image>();
        var post = Make("Post Game", canvas);
        // The PostGameManager shares the dark tint with the two cards.
        control.postGameManager = post.AddComponent<PostGameManager>();
        control.postGameManager.darkTint = tint;
        // Success and Failed start inactive. In each, Retry and Menu get their scripts, while Next
        // gets no listener here.
        var success = Make("Success", post, false);
        Text("Title", success, "Level Complete");
        Button("Next", success);
        Button("Retry", success).gameObject.AddComponent<UIRetryButton>();
        Button("Menu", success).gameObject.AddComponent<UIGoToMainMenuButton>();
        var failed = Make("Failed", post, false);
        Text("Title", failed, "Level Failed");
        Button("Retry", failed).gameObject.AddComponent<UIRetryButton>();
        Button("Next", failed);
        Button("Menu", failed).gameObject.AddComponent<UIGoToMainMenuButton>();
        // The star pictures are children of Post Game itself, start inactive, and run from 3 Stars
        // down to 1 Star.
        foreach (var n in new[] { "3 Stars", "2 Stars", "1 Star" }) Picture(n, post, "stars", false);
        Transition(canvas);
    }

    /// <summary>A hinge, an Auto arm and a moving platform, with a recorded hint.</summary>
    static void Level1(GameObject root, ControlManager control)
    {
        // Machine arguments: min 0, max 0, both multipliers 400.
        var hinge = Machine("Hinge", root, TransformType.Hinge, 0, 0, 400, 400);
        hinge.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        // The stub counts the joint angle as the start rotation minus the current one, so limits
        // of -60 to 0 let the body turn up to 60 degrees counter-clockwise from its start. A body
        // angle of 70 gives a joint angle of -70, which is clamped to -60, so the body is held at
        // 60.
        hinge.AddComponent<HingeJoint2D>().limits = new JointAngleLimits2D { min = -60, max = 0 };
        // The Auto arm ranges from 0 to 90, with multipliers 90 and 45.
        Machine("Auto", root, TransformType.Auto, 0, 90, 90, 45);
        // The platform ranges from -2 to 2 and starts at (2, -1).
        Machine("MovingPlatform", root, TransformType.MovingPlatform, -2, 2, 1, 1).transform.position = new Vector3(2, -1);
        // The hint is two recorded steps: pressed for 1.5 s, then released for 1 s.
        control.hints.Add(new AutoControl { seconds = 1.5f, pressed = true });
        control.hints.Add(new AutoControl { seconds = 1, pressed = false });
    }

    /// <summary>Spinner, shuttle, homing gun and bow, popper, key and gate, crate, clouds and the
    /// spinning finish line.</summary>
    static void Level2(GameObject root, ControlManager control)
    {
        var rotate = Machine("AutoRotate", root, TransformType.AutoRotate, 0, 0, 90, 0);
        // Only this spinner is pauseable.
        rotate.GetComponent<ObjectManager>().pauseable = true;
        // Vertical and isNegative are both set to true on this shuttle.
        var moving = Machine("AutoMoving", root, TransformType.AutoMoving, -1, 1, 1, 1);
        (moving.GetComponent<ObjectManager>().vertical, moving.GetComponent<ObjectManager>().isNegative) = (true, true);
        // The gun and the bow are kinematic children of root and fire the bullet and arrow
        // prefabs.
        var gun = Make("Gun", root);
        gun.transform.position = new Vector3(-5, 4);
        gun.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var gunController = gun.AddComponent<GunController>();
        gunController.bullet = bullet;
        gunController.delay = 1;
        gunController.bulletSpeed = 5;
        (gunController.leftBound, gunController.rightBound, gunController.bottomBound, gunController.topBound) = (-10, 10, -8, 10);
        gunController.homing = true;
        gunController.rotateSpeed = 45;
        var bow = Make("Bow", root);
        bow.transform.position = new Vector3(5, 4);
        bow.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var bowController = bow.AddComponent<BowController>();
        bowController.arrow = arrow;
        bowController.delay = 1;
        bowController.arrowSpeed = 30;
        (bowController.leftBound, bowController.rightBound, bowController.bottomBound, bowController.topBound) = (-10, 10, -8, 10);
        bowController.homing = true;
        bowController.rotateSpeed = 45;
        var bowString = Make("String", bow);
        // finishShoot is sent 0.2 s after shoot turns true. Setting a bool to its current value
        // fires nothing, so shoot has to go back to false before the next shot can fire it again.
        Animator(bowString).AddEvent("shoot", true, 0.2f, "finishShoot");
        bowString.AddComponent<BowString>();

        // Popper, Gate, Key, Crate, the clouds and Finish Line are root objects, not children of
        // the ControlManager.
        var popper = Make("Popper");
        popper.transform.position = new Vector3(0, -3);
        popper.AddComponent<BoxCollider2D>();
        // The popper's collider is solid, so Contact with it is a collision; the key's collider is
        // a trigger.
        popper.AddComponent<BallPopper>().particle = popParticles;
        var gate = Make("Gate");
        gate.transform.position = new Vector3(3, 0);
        gate.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var key = Make("Key");
        key.AddComponent<BoxCollider2D>().isTrigger = true;
        var keyController = key.AddComponent<KeyController>();
        keyController.particle = keyParticles;
        // The key's effect is the gate, with a rotateAmount of 90.
        keyController.effect = gate;
        keyController.rotateAmount = 90;
        Make("Key Sprite", key).AddComponent<SpriteRenderer>().sprite = new Sprite { name = "key" };
        Make("Glow", key).AddComponent<SpriteRenderer>().sprite = new Sprite { name = "glow" };
        var crate = Make("Crate");
        // Only the crate has a dynamic body and the Crate tag, so "hit" can find it by name or by
        // tag.
        crate.tag = "Crate";
        crate.transform.position = new Vector3(-1, 0);
        crate.AddComponent<Rigidbody2D>();
        crate.AddComponent<BoxCollider2D>();
        crate.AddComponent<CrateController>();
        Make("Cloud 1").AddComponent<CloudMovement>();
        // The second cloud's speed is 2; the first keeps its default.
        Make("Cloud 2").AddComponent<CloudMovement>().speed = 2;
        Make("Finish Line").AddComponent<FinishLine>();
    }

    /// <summary>A cameras-follow level with a platform, and a CinemachineOut whose "Out" event loads
    /// the menu.</summary>
    static void Level3(GameObject root, ControlManager control)
    {
        // A vertical platform ranging from 0 to 3.
        Machine("MovingPlatform", root, TransformType.MovingPlatform, 0, 3, 1, 1).GetComponent<ObjectManager>().vertical = true;
        var cut = Make("CinemachineOut");
        cut.AddComponent<CinemachineOut>();
        // Half a second after the Out trigger, ChangeScene is sent with argument 0, the menu's
        // index.
        cut.AddComponent<Animator>().AddEvent("Out", null, 0.5f, "ChangeScene", 0);
    }

    /// <summary>
    /// Every machine gets a kinematic body and a box collider; Level1 makes the hinge's body
    /// dynamic afterwards.
    /// </summary>
    static GameObject Machine(string name, GameObject root, TransformType type, float min, float max, float positive, float negative)
    {
        var go = Make(name, root);
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.AddComponent<BoxCollider2D>();
        var manager = go.AddComponent<ObjectManager>();
        manager.transformType = type;
        (manager.minValue, manager.maxValue, manager.positiveMultiplier, manager.negativeMultiplier) = (min, max, positive, negative);
        return go;
    }

    /// <summary>Fades in when the scene starts; its "Done" trigger fades out and changes scene.</summary>
    static void Transition(GameObject canvas)
    {
        var go = Make("Transition", canvas);
        go.AddComponent<Image>().sprite = new Sprite { name = "fade" };
        go.AddComponent<Transition>();
        var animator = go.AddComponent<Animator>();
        // Each time the animator starts, DisableImage is sent after 0.5 s. A Done trigger sends
        // ChangeScene 0.5 s later, with no argument.
        animator.AddEvent(null, null, 0.5f, "DisableImage");
        animator.AddEvent("Done", null, 0.5f, "ChangeScene");
        Picture("Fade", go, "fade");
    }

    /// <summary>A pop-up card: its closing clip ends in closeCard.</summary>
    static GameObject Card(string name, GameObject canvas, GameObject tint)
    {
        var card = Make(name, canvas, false);
        // The card's own animator sends closeCard 0.25 s after isOpened turns false.
        Animator(card).AddEvent("isOpened", false, 0.25f, "closeCard");
        // The card's own openCard has itself as card and no close button; the openCard that Opener
        // adds to the opening button is the one with closeButton set.
        var self = card.AddComponent<openCard>();
        (self.tint, self.card) = (tint, card);
        return card;
    }

    static void Opener(Button button, GameObject tint, GameObject card, Button close)
    {
        var opener = button.gameObject.AddComponent<openCard>();
        (opener.tint, opener.card, opener.closeButton) = (tint, card, close.gameObject);
    }

    static Animator Animator(GameObject go)
    {
        var animator = go.AddComponent<Animator>();
        // Every animator made through this helper starts with isOpened set to true, whether or not
        // its events use it.
        animator.SetBool("isOpened", true);
        return animator;
    }

    static CinemachineVirtualCamera Camera(string name, int priority, float size)
    {
        // Cameras are made at the scene root, not under the ControlManager.
        var camera = Make(name).AddComponent<CinemachineVirtualCamera>();
        camera.Priority = priority;
        camera.m_Lens.OrthographicSize = size;
        return camera;
    }

    static GameObject Ball(string name, Color color1, Color color2)
    {
        var ball = Prefab(name);
        // The sprite is named after the ball in lower case, as in "red ball".
        ball.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name.ToLower() };
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>();
        var script = ball.AddComponent<Ball>();
        (script.color1, script.color2) = (color1, color2);
        return ball;
    }

    static GameObject Effect(string name)
    {
        var effect = Prefab(name);
        // An effect prefab holds only a ParticleSystem.
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    static GameObject Prefab(string name) => Host.MakePrefab(Make(name));

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        // Every object gets a RectTransform, world objects included, which the Slider's cast
        // relies on.
        var go = new GameObject(name, typeof(RectTransform));
        // With worldPositionStays false, the child keeps its local values instead of its world
        // position.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // Activity is set after parenting, so an object made inactive under an active parent
        // starts hidden.
        go.SetActive(active);
        return go;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "", bool active = true)
    {
        var label = Make(name, parent, active).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static void Picture(string name, GameObject parent, string sprite, bool active = true) =>
        Make(name, parent, active).AddComponent<Image>().sprite = sprite == null ? null : new Sprite { name = sprite };

    static Button Button(string name, GameObject parent, bool active = true)
    {
        var go = Make(name, parent, active);
        go.AddComponent<Image>();
        // The Image is added before the Button, so Show prints an image fragment and then a button
        // fragment for each button.
        return go.AddComponent<Button>();
    }
}
