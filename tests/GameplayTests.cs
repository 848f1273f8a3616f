/*
 * Plays the example's two scenes through the Play helper and checks each game part by what the
 * scene shows afterwards: text, colours, positions, components and the printed sound lines. Each
 * test first loads a scene with Play.Scene, then feeds step strings to Play.Steps: a count with
 * optional held inputs, a "click" of a named button, or a joystick name. Later assertions depend
 * on the state the earlier steps left, so the order of steps inside a test matters. Play.Count and
 * Contains read the text that Steps or Output return.
 */
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each part of the game, played through the example's scenes.</summary>
public class GameplayTests
{
    /// <summary>
    /// Throws if no object of that name exists or it has no Text component, so it is only used on
    /// objects the scene is known to hold.
    /// </summary>
    static string Text(string name) => Play.Named(name).GetComponent<Text>().text;
    static Vector3 Position(string name) => Play.Named(name).transform.position;
    /// <summary>
    /// The points are passed as Vector2, so z is not compared; the tolerance of 1e-3 allows for the
    /// float rounding in rotation and scaling.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector2.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");

    [Fact]
    public void MainMenu_CreditsToggleQuitEndsAndPlayFadesIntoTheLevel()
    {
        Play.Scene(0);
        string output = Play.Steps("1 Menu_Credits");
        // The single Menu_Credits step yields two confirm sounds, and the credits panel is then
        // open; the Credits button closes it again.
        Assert.Equal(2, Play.Count(output, "sound: confirm"));
        Assert.NotNull(Play.Named("CreditsPanel"));
        Play.Steps("click Credits");
        Assert.Null(Play.Named("CreditsPanel"));

        output = Play.Steps("click Play", "30");
        Assert.Equal(1, Play.Count(output, "sound: confirm"));
        // An alpha between 0.45 and 0.55 after 30 steps shows the menu fade is about half done; 31
        // more steps finish it and load build index 1.
        Assert.InRange(Play.Named("MenuFade").GetComponent<Image>().color.a, 0.45f, 0.55f);
        Play.Steps("31");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Play.Scene(0);
        Play.Steps("click Quit");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void LevelStart_FadesInCountsDownAndLetsThePlayerIn()
    {
        Play.Scene(1);
        string output = Play.Steps("30");
        Assert.InRange(Play.Named("ScreenFade").GetComponent<Image>().color.a, 0.45f, 0.55f);
        Assert.Equal(1, Play.Count(output, "sound: music (loop)"));

        // counter is read from GameManager once, and its text is sampled after every single step
        // so each distinct value is recorded in order.
        var counter = Play.Find<GameManager>().counter;
        var shown = new System.Collections.Generic.List<string> { counter.text };
        // frame starts at 30 because 30 steps have already run; at 88 the countdown must not have
        // started yet.
        for (int frame = 30; frame < 300; frame++)
        {
            output += Play.Steps("1");
            if (counter.text != shown.Last()) shown.Add(counter.text);
            if (frame == 88) Assert.Equal("", counter.text);
        }
        // Repeated values are dropped, so this checks the sequence shown, not how long each value
        // stays.
        Assert.Equal(new[] { "", "3", "2", "1", "GO!" }, shown);
        Assert.Equal(1, Play.Count(output, "sound: countdown"));
        Assert.NotNull(Play.Named("Player"));
        // Starting from step 300, 89 more steps still show "GO!" and two more clear it.
        Play.Steps("89");
        Assert.Equal("GO!", counter.text);
        Play.Steps("2");
        Assert.Equal("", counter.text);
    }

    [Fact]
    public void LevelTimer_ShowsWholeSecondsLeftAndOpensTheLosePanelAtZero()
    {
        Play.Scene(1);
        // Setting LevelTime to 3 shortens the level so the timer reaches zero within a few hundred
        // steps.
        Play.Find<GameManager>().LevelTime = 3;
        Play.Steps(Play.Countdown, "30");
        Assert.Equal("2", Text("TimeText"));
        Play.Steps("80");
        Assert.Equal("1", Text("TimeText"));
        Assert.Null(Play.Named("LosePanel"));
        Play.Steps("75");
        Assert.NotNull(Play.Named("LosePanel"));
    }

    [Fact]
    public void Pause_FreezesTimeUntilEscapeOrResume()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown, "1 Escape");
        Assert.NotNull(Play.Named("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        // Pausing sets timeScale to 0, so 120 steps later LevelTime must be exactly the same
        // value.
        float left = Play.Find<GameManager>().LevelTime;
        Play.Steps("120");
        Assert.Equal(left, Play.Find<GameManager>().LevelTime);

        Play.Steps("1 Escape");
        Assert.Null(Play.Named("PausePanel"));
        Assert.Equal(1, Time.timeScale);

        // XBOX_Start opens the pause panel like Escape; the Resume button closes it with a confirm
        // sound, and the timer runs again.
        Play.Steps("1", "1 XBOX_Start");
        Assert.NotNull(Play.Named("PausePanel"));
        string output = Play.Steps("click Resume", "10");
        Assert.Contains("sound: confirm", output);
        Assert.Null(Play.Named("PausePanel"));
        Assert.True(Play.Find<GameManager>().LevelTime < left);
    }

    [Fact]
    public void RunAndJump_MovesFlipsStepsJumpsWhenGroundedAndLands()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown, "60");
        var player = Play.Named("Player");
        float x = player.transform.position.x;
        string output = Play.Steps("30 Horizontal=1");
        // Holding Horizontal=1 for 30 steps must move the player between 2.3 and 2.6 units and
        // play the walk sound twice.
        Assert.InRange(player.transform.position.x - x, 2.3f, 2.6f);
        Assert.Equal(2, Play.Count(output, "sound: walk"));
        Play.Steps("1 Horizontal=-1");
        // Pressing left flips the sprite by setting localScale.x to -1 rather than rotating it.
        Assert.Equal(-1, player.transform.localScale.x);

        // Runs the given steps then 90 idle ones and returns the highest y reached; top starts at
        // 0, so it assumes the player's height stays above 0.
        float Peak(params string[] steps)
        {
            float top = 0;
            foreach (string step in steps.Concat(Enumerable.Repeat("1", 90)))
            {
                Play.Steps(step);
                top = System.Math.Max(top, player.transform.position.y);
            }
            return top;
        }
        float tap = Peak("1 PC_JUMP");
        Assert.Equal("Landing", player.GetComponent<Animator>().lastTrigger);
        float held = Peak("20 PC_JUMP");
        // Holding jump for 20 steps must peak more than one unit above a one-step tap, so jump
        // height depends on how long it is held.
        Assert.True(held > tap + 1, $"held {held}, tap {tap}");

        // The second PC_JUMP comes 20 steps later, in mid-air; a y velocity from 0 to 5 shows it
        // adds no new jump.
        output = Play.Steps("1 PC_JUMP", "20", "1 PC_JUMP");
        Assert.InRange(player.GetComponent<Rigidbody2D>().velocity.y, 0, 5);
        output += Play.Steps("60");
        Assert.Equal(1, Play.Count(output, "sound: fall"));
    }

    [Fact]
    public void ControllerDetection_AnXboxPadTakesTheJumpOverToXboxJump()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown, "10", "joystick Controller (XBOX 360 For Windows)", "5");
        var player = Play.Named("Player");
        Play.Steps("5 PC_JUMP");
        // After an Xbox pad is detected, PC_JUMP leaves the player at y 1 (to two decimals) while
        // XBOX_JUMP lifts it above 1.5.
        Assert.Equal(1, player.transform.position.y, 2);
        Play.Steps("5 XBOX_JUMP");
        Assert.True(player.transform.position.y > 1.5f);
    }

    [Fact]
    public void Aim_TheCrosshairFollowsAndTheStickPlacesTheTargetAndTurnsTheNeedle()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown, "20 Horizontal=1", "2");
        // With no aim input the crosshair sits on the player; the Target object exists only while
        // the aim stick is held.
        Assert.Equal(Position("Player"), Position("Crossair"));
        Assert.Null(Play.Named("Target"));

        Play.Steps("2 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=1");
        var target = Play.Named("Target").transform;
        // Both aim axes at 1 put the target on the diagonal: 2.1213 is 3 times cos 45°, so the
        // target sits 3 units from its parent.
        Near(new Vector3(2.1213f, 2.1213f), target.localPosition);
        Vector2 dir = target.position - Position("SpawnPoint");
        // The needle's z angle is -atan2(x, y) in degrees, measured from straight up: up gives 0,
        // right gives -90. Three decimals are compared.
        Assert.Equal(-Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg, Play.Named("Needle(Clone)").transform.rotation.z, 3);

        Play.Steps("1");
        // One step with no aim input removes the target again.
        Assert.Null(Play.Named("Target"));
    }

    [Fact]
    public void Throw_TheNeedleFliesAlongItsVelocityTrailingAPooledRope()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown);
        string output = Play.Steps("2 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=1", "1 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=1 XBOX_Shoot");
        Assert.Contains("sound: throw", output);
        var needle = Play.Named("Needle(Clone)").transform;
        // A thrown needle has no parent, so its position is purely world space.
        Assert.Null(needle.parent);

        Play.Steps("10");
        Vector2 velocity = needle.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(-Mathf.Atan2(velocity.x, velocity.y) * Mathf.Rad2Deg, needle.rotation.z, 3);
        var rope = Play.Find<RopeBridge>();
        Assert.Equal(Position("NeedleAnchor"), rope.StartPoint.position);
        Assert.Equal(needle.position, rope.EndPoint.position);
        // One segment per 0.1 units, floored, plus one more for each 10 in integer division: for
        // 2.35 units, 23 segments give 23 + 2 = 25 points.
        int segments = Mathf.FloorToInt(Vector2.Distance(rope.StartPoint.position, rope.EndPoint.position) / 0.1f);
        Assert.Equal(segments + segments / 10, rope.GetComponent<LineRenderer>().positionCount);
    }

    [Fact]
    public void NeedleLanding_StickInTheGroundOrStopFlyingAtTheTower()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown);
        // Aiming down and to the right throws into the ground; 30 more steps later the needle has
        // not moved and is no longer flying.
        string output = Play.Steps("2 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=-1", "1 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=-1 XBOX_Shoot", "30");
        var needle = Play.Find<NeedleBehaviour>();
        Assert.Contains("sound: ground", output);
        Vector3 landed = needle.transform.position;
        Play.Steps("30");
        Assert.Equal(landed, needle.transform.position);
        Assert.False(needle.onFly);

        Play.Scene(1);
        Play.Steps(Play.Countdown);
        // Running to x 8 puts the tower in the line of a shallow throw; the needle then turns
        // solid, not a trigger, and settles at about (11.3, 0.2).
        Play.RunTo(8);
        output = Play.Steps("2 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=0.3", "1 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=0.3 XBOX_Shoot", "15");
        needle = Play.Find<NeedleBehaviour>();
        Assert.Contains("sound: ground", output);
        Assert.False(needle.onFly);
        Assert.False(needle.m_Collider.isTrigger);
        Play.Steps("60");
        Near(new Vector3(11.3f, 0.2f), needle.transform.position);
    }

    [Fact]
    public void PickUp_WalkingIntoTheNeedleOrCatchingItAfterASecondTakesItBack()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown);
        Play.Steps("2 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=-1", "1 PS4_Aim_Horizontal=1 PS4_Aim_Vertical=-1 XBOX_Shoot", "30");
        var needle = Play.Find<NeedleBehaviour>().transform;
        // Walking onto the landed needle recovers it: it is parented back to SpawnPoint at the
        // same position.
        string output = Play.RunTo(needle.position.x);
        Assert.Contains("sound: recover", output);
        Assert.Equal(Play.Named("SpawnPoint").transform, needle.parent);
        Assert.Equal(Position("SpawnPoint"), needle.position);

        Play.Scene(1);
        Play.Steps(Play.Countdown);
        output = Play.Steps("2 PS4_Aim_Horizontal=0.2 PS4_Aim_Vertical=1", "1 PS4_Aim_Horizontal=0.2 PS4_Aim_Vertical=1 XBOX_Shoot", "30");
        var thrown = Play.Find<NeedleBehaviour>();
        // Just after the throw the needle cannot be picked up yet; 180 steps later it has been
        // recovered in the air, since no ground sound was played.
        Assert.False(thrown.CanPickUp());
        output += Play.Steps("180");
        Assert.Contains("sound: recover", output);
        Assert.DoesNotContain("sound: ground", output);
        Assert.False(thrown.onFly);

        // Caught by PickUp as it falls from a node: the next throw still rises toward the target.
        Play.Scene(1);
        Play.Steps(Play.Countdown);
        Play.RunTo(0.5f);
        // The needle is thrown up into a node, the player walks left and is under it when it
        // drops, so PickUp catches it in mid-fall.
        output = Play.Steps("2 PS4_Aim_Vertical=1", "1 PS4_Aim_Vertical=1 XBOX_Shoot", "60", "121 Horizontal=-1", "15");
        Assert.Contains("sound: recover", output);
        Play.Steps("12 Horizontal=1", "5", "2 PS4_Aim_Vertical=1", "1 PS4_Aim_Vertical=1 XBOX_Shoot", "10");
        thrown = Play.Find<NeedleBehaviour>();
        // The next throw must still rise above the spawn point with positive y velocity, so the
        // earlier catch left no downward motion behind.
        Assert.True(thrown.transform.position.y > Position("SpawnPoint").y + 1);
        Assert.True(thrown.Rb.velocity.y > 0);
    }

    [Fact]
    public void HittingNodes_SwitchesRowsCountsDownAndSuturesTheRope()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown);
        Play.RunTo(0.5f);
        string output = Play.Steps("2 PS4_Aim_Vertical=1", "1 PS4_Aim_Vertical=1 XBOX_Shoot", "20");
        Assert.Contains("sound: node", output);
        // Hitting a node turns it green, switches the other row's node sprite to node-off and
        // lowers the count to 5 with a red image.
        Assert.Equal(new Color(0, 1, 0), Play.Named("BotNode1").GetComponent<SpriteRenderer>().color);
        Assert.Equal("node-off", Play.Named("BotNode2").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(": 5", Text("NodeCount"));
        Assert.Equal(Color.red, Play.Named("NodeCountImage").GetComponent<Image>().color);
        // After a node hit the rope hangs: Rope is enabled and the RopeBridge on the same object
        // is turned off.
        var hanging = Play.Find<Rope>();
        Assert.True(hanging.enabled);
        Assert.False(hanging.GetComponent<RopeBridge>().enabled);

        Play.Steps("180");
        Play.RunTo(Play.Find<NeedleBehaviour>().transform.position.x);
        Play.RunTo(2.45f);
        // The enabled RopeBridge is taken before the next hit, because suturing disables it and it
        // could not be found that way later.
        var sutured = Host.Objects().Select(go => go.GetComponent<RopeBridge>()).First(r => r != null && r.enabled);
        output = Play.Steps("2 PS4_Aim_Vertical=1", "1 PS4_Aim_Vertical=1 XBOX_Shoot", "30");
        Assert.Contains("Suture", output);
        Assert.Equal(new Color(0, 1, 0), Play.Named("TopNode1").GetComponent<SpriteRenderer>().color);
        Assert.Equal(": 4", Text("NodeCount"));
        // A hit on the top row lowers the count to 4 and turns the count image blue, so the colour
        // tracks the row last hit.
        Assert.Equal(Color.blue, Play.Named("NodeCountImage").GetComponent<Image>().color);
        Play.Steps("300");
        // After 300 steps the sutured rope has shrunk to 4 points and disabled itself.
        Assert.Equal(4, sutured.GetComponent<LineRenderer>().positionCount);
        Assert.False(sutured.enabled);

        // Sutured down to no segments at all, a rope stops without an error.
        Play.Scene(1);
        Play.Steps(Play.Countdown);
        var held = Play.Find<RopeBridge>();
        // A MinLenghtClamp of 0 lets Suture shrink the rope to no segments at all; output must
        // contain no error and the line must end with 0 points.
        held.MinLenghtClamp = 0;
        output = Play.Output(held.Suture) + Play.Steps("200");
        Assert.DoesNotContain("error", output);
        Assert.Equal(0, held.GetComponent<LineRenderer>().positionCount);
        Assert.False(held.enabled);
    }

    [Fact]
    public void ClosingTheRift_FramesItFadesEverySpriteAndOpensTheWinPanel()
    {
        Play.Scene(1);
        Play.Steps(Play.Countdown, "1 M");
        var camera = Play.Find<CinemachineVirtualCamera>();
        // Pressing M points the camera at Breach and zooms out to an orthographic size of 20.
        Assert.Equal("Breach", camera.Follow.name);
        Assert.Equal(20, camera.m_Lens.OrthographicSize);
        var sprites = Play.Find<Breach>().breachSprites;
        Play.Steps("61");
        // The sprites fade one after another: after 61 steps the first is fully transparent while
        // the second is still opaque.
        Assert.Equal(0, sprites[0].color.a);
        Assert.Equal(1, sprites[1].color.a);
        Play.Steps("300");
        Assert.All(sprites, s => Assert.Equal(0, s.color.a));
        // The win panel appears only about 60 steps after the last sprite has faded.
        Assert.Null(Play.Named("WinPanel"));
        Play.Steps("60");
        Assert.NotNull(Play.Named("WinPanel"));
    }

    [Fact]
    public void SceneFlow_PanelButtonsRestartAdvanceReturnOrQuitWithTimeRunning()
    {
        Play.Scene(1);
        // Restart must set timeScale back to 1 even though pause had set it to 0; the reloaded
        // level shows an empty counter and no player yet.
        Play.Steps(Play.Countdown, "1 Escape", "click Restart", "2");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("", Play.Find<GameManager>().counter.text);
        Assert.Null(Play.Named("Player"));

        // 430 steps after M bring up the win panel, and its Next button leads to build index 0.
        Play.Steps(Play.Countdown, "1 M", "430", "click Next", "1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        Play.Scene(1);
        Play.Steps(Play.Countdown, "1 Escape", "click Menu", "1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);

        Play.Scene(1);
        Play.Steps(Play.Countdown, "1 Escape", "click Quit");
        // Quit from the pause panel also leaves timeScale at 1.
        Assert.True(Engine.Quitting);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Sound_PlayerAndNeedleSoundsCutOffUiSoundsOverlapAndTheMusicSlowsDown()
    {
        Play.Scene(1);
        var sounds = Play.Find<SoundManager>();
        var music = Play.Named("BackgroundAudio").GetComponent<AudioSource>();
        // After 3001 steps the music pitch has dropped to 0.95.
        Play.Steps("3001");
        Assert.Equal(0.95f, music.pitch, 3);

        string output = Play.Steps("2 PS4_Aim_Vertical=1", "1 PS4_Aim_Vertical=1 XBOX_Shoot", "1 PC_JUMP", "60");
        // The fall sound cuts off the player's throw sound, so this exact three-line order is
        // expected.
        Assert.Contains("sound: throw\nsound stopped: PlayerAudio\nsound: fall", output);
        output = Play.Output(() =>
        {
            sounds.NeedlePlaySound(sounds.HittedNode);
            sounds.NeedlePlaySound(sounds.HittedGround);
            sounds.UIPlaySound(sounds.MenuConfirm);
            sounds.UIPlaySound(sounds.MenuConfirm);
        });
        // A second needle sound stops the first on the needle's source, while two UI sounds
        // overlap without stopping UIAudio.
        Assert.Contains("sound stopped: Needle(Clone)", output);
        Assert.DoesNotContain("sound stopped: UIAudio", output);

        sounds.StopAllSounds();
        sounds.PlayBackgroundSound(sounds.BackgroundAudioClips);
        Assert.True(music.isPlaying);
        sounds.StopBackgroundSound();
        // Stopping the background sound clears its clip, not only playback.
        Assert.Null(music.clip);
    }

    [Fact]
    public void SmallParts_RainbowFadeTestCounterAndMenuInputNames()
    {
        Play.Scene(1);
        var rainbow = Play.Named("Rainbow").GetComponent<SpriteRenderer>();
        var flash = Play.Named("Flash");
        Play.Steps("29");
        // The rainbow stays white for the first 29 steps and changes colour by step 31.
        Assert.Equal(Color.white, rainbow.color);
        Assert.InRange(flash.GetComponent<Image>().color.a, 0.4f, 0.6f);
        Play.Steps("2");
        Assert.NotEqual(Color.white, rainbow.color);
        Play.Steps("31");
        // The flash fades from about half alpha to plain white, and its FadeComponent then
        // disables itself.
        Assert.Equal(Color.white, flash.GetComponent<Image>().color);
        Assert.False(flash.GetComponent<FadeComponent>().enabled);

        Vector3 start = Position("TestMover");
        Play.Steps("60 D W");
        Near(start + new Vector3(3, 3), Position("TestMover"));
        // From (3, 3) the expected (6, 0) means a move of (3, -3): with A and D both held, x still
        // grows by 3.
        Play.Steps("60 A S D");
        Near(start + new Vector3(6, 0), Position("TestMover"));

        // Counter's asd field must be the same object as the GameManager's counter, not a copy.
        Assert.Same(Play.Find<GameManager>().counter, Play.Find<Counter>().asd);
        Play.Scene(0);
        Assert.Equal("Menu_Play", Play.Named("Play").GetComponent<ButtonMnInpt>().InpCommand);
    }
}
