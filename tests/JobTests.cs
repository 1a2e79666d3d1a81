using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, then the rules they rest on. Each loads a scene as the example
/// does and plays it with the example's commands; stage I's layout is in the README.
/// </summary>
public class JobTests
{
    readonly GM gm;
    readonly Player player;

    public JobTests()
    {
        // The scene must load before the Find calls, because its objects exist only after frames
        // have run.
        Load("main");
        gm = GameObject.Find("GM").GetComponent<GM>();
        player = gm.Player.GetComponent<Player>();
    }

    static void Load(string scene)
    {
        Game.Register();
        // LoadScene only records the name in Engine.Pending, so no new object exists until
        // Engine.Frame runs.
        SceneManager.LoadScene(scene);
        Engine.Frame(2);
    }

    static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Passing the command as the message means a failed assert names the command Game.Run
            // rejected.
            Assert.True(Game.Run(command), command);
        }
    }

    /// <summary>
    /// Stops as soon as done is true, then checks done once more so a condition met on the last
    /// frame still counts. With frames 0 it runs no frame and just returns done().
    /// </summary>
    static bool WaitFor(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Engine.Frame();
        }
        return done();
    }

    static void ClearStage()
    {
        // The final bare click dismisses the next stage's title card, as M1 shows a click does.
        // This works only on stages where walking up from the spawn point reaches the gem.
        Play("hold UpArrow 30", "click OK", "click");
    }

    /// <summary>
    /// The stand-in's running coroutines, which nothing else shows.
    /// </summary>
    static int Coroutines()
    {
        // Reads the private static list by reflection. M11 uses the count to check that a retry
        // stops one coroutine.
        return ((IList)typeof(Engine).GetField("routines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count;
    }

    static GameObject Cone(string camera)
    {
        // Relies on the hierarchy order: the cone is the first child of the camera's first child.
        return GameObject.Find(camera).transform.GetChild(0).GetChild(0).gameObject;
    }

    [Fact]
    public void T1_StartLoadsTheMainScene()
    {
        // Replaces the main scene that the constructor loaded.
        Load("title");
        Play("click Start");
        Assert.Equal("main", Engine.SceneName);
    }

    [Fact]
    public void T2_InstructionsShowUntilTheNextClick()
    {
        Load("title");
        Play("click Setumei");
        Assert.NotNull(GameObject.Find("Image"));
        Play("click");
        Assert.Null(GameObject.Find("Image"));
    }

    [Fact]
    public void M1_TitleCardShowsTheStageUntilAClick()
    {
        Assert.True(gm.YOKOKU.activeSelf);
        Assert.Equal("I", gm.YokokuText.text);
        Assert.StartsWith("赤色のカメラ", gm.HintText.text);
        Play("click");
        Assert.False(gm.YOKOKU.activeSelf);
    }

    [Fact]
    public void M2_CounterShowsTheCardsLeft()
    {
        Assert.Equal("トランプ残り12枚", gm.NokoriT.text);
        Play("press Space", "wait 1");
        Assert.Equal("トランプ残り11枚", gm.NokoriT.text);
    }

    [Fact]
    public void M3_WalkingVerticalWinsAndWallsStop()
    {
        // After 30 frames of RightArrow the player stands at x 2.5. With W held during D, only the
        // vertical move applies, so x stays at 2.5 while y reaches -5.
        Play("hold RightArrow 30", "wait 1");
        Assert.Equal(2.5, player.transform.position.x, 2);
        // Hold keeps W down across the next command until Release, so no later command inherits
        // it.
        Engine.Hold(KeyCode.W);
        Play("hold D 12", "wait 1");
        Engine.Release(KeyCode.W);
        Assert.Equal(2.5, player.transform.position.x, 2);
        Assert.Equal(-5, player.transform.position.y, 2);
        Play("hold S 60");
        // Sixty frames of S would go further, but a wall stops the player near y -8.
        Assert.InRange(player.transform.position.y, -8.01f, -7.9f);
    }

    [Fact]
    public void M4_CardsTakeOutCrashKabeAndGuardsAndVanishOnWalls()
    {
        GameObject guard = GameObject.Find("Keibi");
        GameObject crash = GameObject.Find("CrashKabe");
        Play("press Space", "wait 1");
        Assert.Equal(11, player.NokoriTranpu);
        Assert.Single(GameObject.FindGameObjectsWithTag("Toranpu"));
        // A card hitting nothing else is gone within 30 frames because it vanishes on a wall.
        Play("wait 30");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Toranpu"));
        // One frame of UpArrow turns the player to face up, so the card flies toward the crash
        // wall.
        Play("hold LeftArrow 60", "hold UpArrow 1", "press Space", "wait 30");
        Assert.False(crash.activeSelf);
        Play("hold RightArrow 96", "hold UpArrow 1", "press Space", "wait 40");
        Assert.False(guard.activeSelf);
    }

    [Fact]
    public void M5_CardOnTheSwitchSwapsTheWalls()
    {
        Play("hold LeftArrow 108", "hold UpArrow 1", "press Space", "wait 30");
        Assert.False(gm.Open1[0].activeSelf);
        Assert.True(gm.Open2[0].activeSelf);
    }

    [Fact]
    public void M6_GemAndOkStartTheNextStage()
    {
        GameObject guard = GameObject.Find("Keibi");
        Play("hold RightArrow 36", "hold UpArrow 1", "press Space", "wait 40", "hold LeftArrow 36", "hold UpArrow 30");
        Assert.False(guard.activeSelf);
        Assert.Equal("All Clear!! Next??", gm.KekkaText.text);
        Play("click OK");
        Assert.Equal(20, gm.Camera.transform.position.y);
        Assert.Equal("II", gm.YokokuText.text);
        Assert.True(guard.activeSelf);
        Assert.Equal(13, player.NokoriTranpu);
        Assert.Equal(gm.SponePoint.transform.GetChild(1).position, player.transform.position);
    }

    [Fact]
    public void M7_ClearingStageTenReturnsToTheTitle()
    {
        for (int i = 0; i < 9; i++)
        {
            ClearStage();
        }
        Play("hold UpArrow 30");
        Assert.Equal("All Stage Clear!!", gm.KekkaText.text);
        Play("click OK");
        Assert.Equal("title", Engine.SceneName);
    }

    [Fact]
    public void M8_GuardTurnsAndShootsThePlayerItSees()
    {
        Transform eye = GameObject.Find("Keibi").transform.GetChild(0);
        Play("hold RightArrow 36", "hold UpArrow 20", "wait 130");
        // After 130 frames the guard's eye has turned to 90 degrees. The shot then gets up to 900
        // frames to reach the player.
        Assert.Equal(90, eye.localEulerAngles.z);
        Assert.True(WaitFor(() => gm.KekkaText.text == "Miss..ReTry??", 900));
    }

    [Fact]
    public void M9_CameraSeesThePlayerUnlessClickedOff()
    {
        GameObject cone = Cone("Camera");
        // The click waits 260 frames because an earlier click leaves the cone on, as the RedCamera
        // test shows.
        Play("wait 260", "click Camera");
        Assert.False(cone.activeSelf);
        Play("hold RightArrow 108", "hold UpArrow 40");
        // The result is still empty right after the walk. Within 400 frames the cone comes back
        // and catches the player.
        Assert.Equal("", gm.KekkaText.text);
        Assert.True(WaitFor(() => gm.KekkaText.text == "Miss..ReTry??", 400));
        Assert.True(cone.activeSelf);
    }

    [Fact]
    public void CameraSweepsFortyFiveDegreesEitherSideOfItsStartAngle()
    {
        // Unlike Load, this test skips Game.Register and runs a single frame before forcing the
        // start angle to 90.
        SceneManager.LoadScene("main");
        Engine.Frame();
        Transform camera = GameObject.Find("Camera").transform;
        camera.localEulerAngles = new Vector3(0, 0, 90);
        // Euler angles stay in 0 to 360, so low starts at 360 and high at 0. The sweep should span
        // about 45 to 135, and the ranges allow for the step size.
        float low = 360, high = 0;
        for (int i = 0; i < 400; i++)
        {
            Engine.Frame();
            low = Math.Min(low, camera.localEulerAngles.z);
            high = Math.Max(high, camera.localEulerAngles.z);
        }
        Assert.InRange(low, 40f, 46f);
        Assert.InRange(high, 134f, 140f);
    }

    [Fact]
    public void SightRaysThatReachNothingWithinTenUnitsDoNotThrow()
    {
        Play("hold LeftArrow 96");
        // The 40 by 40 colliders make both cones overlap the player from far away, so sight rays
        // are cast toward points that may lie beyond ten units.
        Cone("Camera").GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
        GameObject.Find("Eye").GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
        TextWriter stderr = Console.Error;
        StringWriter errors = new StringWriter();
        // Anything written to stderr during the 30 frames is captured. The old writer is restored
        // before the asserts.
        Console.SetError(errors);
        Play("wait 30");
        Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
        Assert.Equal("", gm.KekkaText.text);
    }

    [Fact]
    public void M10_LaserDestroysCardsAndCatchesThePlayer()
    {
        Play("hold LeftArrow 1", "press Space", "wait 1");
        // Single fails unless exactly one card was thrown. The reference is kept so the card's
        // position can be read after it is gone.
        GameObject card = GameObject.FindGameObjectsWithTag("Toranpu").Single();
        Play("wait 120");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Toranpu"));
        Assert.True(card.transform.position.x > -14);
        Play("hold LeftArrow 160");
        Assert.Equal("Miss..ReTry??", gm.KekkaText.text);
    }

    [Fact]
    public void M11_RetryRestoresTheStage()
    {
        GameObject crash = GameObject.Find("CrashKabe");
        // The first throw takes out the crash wall and the second hits the switch. Sixty more
        // frames of LeftArrow get the player caught.
        Play("hold LeftArrow 60", "hold UpArrow 1", "press Space", "hold LeftArrow 48", "hold UpArrow 1", "press Space", "wait 30");
        Assert.False(crash.activeSelf);
        Assert.False(gm.Open1[0].activeSelf);
        Play("hold LeftArrow 60");
        Assert.False(gm.Player.activeSelf);
        int running = Coroutines();
        Play("click OK");
        // Clicking OK retries the stage. It leaves one coroutine fewer, restores the wall and
        // resets the player to 13 cards at spawn child 0.
        Assert.Equal(running - 1, Coroutines());
        Assert.True(crash.activeSelf);
        Assert.Equal(13, player.NokoriTranpu);
        Assert.Equal(gm.SponePoint.transform.GetChild(0).position, player.transform.position);
        // The player and the switch walls come back only after a few frames. Pressing J afterwards
        // still ends the run with a miss.
        Play("wait 5");
        Assert.True(gm.Player.activeSelf);
        Assert.True(gm.Open1[0].activeSelf);
        Play("press J");
        Assert.False(gm.Player.activeSelf);
        Assert.Equal("Miss..ReTry??", gm.KekkaText.text);
    }

    [Fact]
    public void M12_GogglesRevealForTwoSecondsThenCoolDown()
    {
        GameObject noKabe = GameObject.Find("NOKabe");
        Renderer beam = GameObject.FindGameObjectsWithTag("La")[0].GetComponent<Renderer>();
        Renderer noLook = GameObject.Find("NoLookKabe").GetComponent<Renderer>();
        Play("press G");
        Assert.True(gm.Green.activeSelf && !noKabe.activeSelf && beam.enabled && noLook.enabled);
        // After 120 frames the effect ends. A G press during the cooldown does nothing, but one
        // 300 frames later works again.
        Play("wait 120");
        Assert.True(!gm.Green.activeSelf && noKabe.activeSelf && !beam.enabled && !noLook.enabled);
        Play("press G");
        Assert.False(gm.Green.activeSelf);
        Play("wait 300", "press G");
        Assert.True(gm.Green.activeSelf);
    }

    [Fact]
    public void M13_RocketFliesSteeredTakesOutAGuardAndFreesThePlayer()
    {
        // Five clears reach stage VI, where RokettText is enabled and exactly one Police object
        // stands above y 90.
        for (int i = 0; i < 5; i++)
        {
            ClearStage();
        }
        Assert.True(gm.RokettText.enabled);
        GameObject guard = GameObject.FindGameObjectsWithTag("Police").Single(g => g.transform.position.y > 90);
        Vector3 start = player.transform.position;
        // While the rocket flies, the arrow keys steer it and the player stays at its start
        // position. Once the rocket hits the guard, the player can walk right again.
        Play("press R", "wait 46", "hold RightArrow 20");
        Assert.Single(GameObject.FindGameObjectsWithTag("Rokett"));
        Assert.Equal(start, player.transform.position);
        Play("hold RightArrow 60");
        Assert.False(guard.activeSelf);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Rokett"));
        Assert.True(player.transform.position.x > start.x);
    }

    [Fact]
    public void M14_MovingWallGoesBackAndForthWithinKadouiki()
    {
        Transform wall = GameObject.Find("MoveKabe").transform;
        // Starting both bounds at 0 relies on the wall passing through x 0. Its path should reach
        // about -3 and 3.
        float low = 0, high = 0;
        for (int i = 0; i < 400; i++)
        {
            Play("wait 1");
            low = Math.Min(low, wall.position.x);
            high = Math.Max(high, wall.position.x);
        }
        Assert.InRange(high, 3f, 3.1f);
        Assert.InRange(low, -3.1f, -3f);
    }

    [Fact]
    public void M15_HintOpensWithHAndClosesWithOk()
    {
        Play("press H");
        Assert.True(gm.Hint.activeSelf);
        Play("click HintOK");
        Assert.False(gm.Hint.activeSelf);
    }

    [Fact]
    public void M16_QuitReturnsToTheTitle()
    {
        Play("click Quit");
        Assert.Equal("title", Engine.SceneName);
    }

    [Fact]
    public void NoCardIsThrownWithNoneLeft()
    {
        // Twelve presses use up every card. After the 30-frame wait no card remains, so the
        // thirteenth press must throw nothing.
        for (int i = 0; i < 12; i++)
        {
            Play("press Space");
        }
        Play("wait 30", "press Space", "wait 1");
        Assert.Equal(0, player.NokoriTranpu);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Toranpu"));
    }

    [Fact]
    public void CameraClickTooSoonOrOnARedCameraDoesNotStopIt()
    {
        // A click right after loading leaves the cone on, and so does a click on RedCamera even
        // after 260 frames.
        Play("click Camera");
        Assert.True(Cone("Camera").activeSelf);
        Play("wait 260", "click RedCamera");
        Assert.True(Cone("RedCamera").activeSelf);
    }

    [Fact]
    public void RocketDoesNotLaunchOnStagesOneToFiveAndNine()
    {
        Play("press R", "wait 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Rokett"));
        for (int i = 0; i < 8; i++)
        {
            ClearStage();
        }
        Play("press R", "wait 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Rokett"));
        Assert.False(gm.RokettText.enabled);
    }
}
