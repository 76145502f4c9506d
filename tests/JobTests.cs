/*
 * Plays the game through the host, one test per feature. Play.Start wipes the saves and seeds only
 * the given integer keys. The tests then run commands (tap a named button, set the stick, press a
 * key, wait game seconds) and check the printed output, the scene objects and the saved values.
 * All tests share one static Engine and one prefs file, and test parallelization is disabled.
 * Output lines of the form +Name and -Name mark objects appearing and going away; sound lines come
 * from AudioSource.Play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>One test for each job of the game, played through the host.</summary>
public class JobTests
{
    /// <summary>
    /// A saved level of 2 is shown as LEVEL: 3, so the saved level counts from zero. Tapping Play
    /// also leaves a robot save of 1, although the test never seeds one.
    /// </summary>
    [Fact]
    public void PlayFromTheMenuStartsTheSavedLevel()
    {
        Start(("level", 2));
        var output = Run("tap Play");
        Assert.Contains("analytics: MainMenu Play Play 0", output);
        Assert.Contains("scene: scene", output);
        Assert.Contains("LevelText: LEVEL: 3 of 25", output);
        Assert.Equal(1, PlayerPrefs.GetInt("robot"));
    }

    /// <summary>
    /// After one second on the menu, with no saves, the menu robot has passed z 4.5 and played its
    /// step sound. LevelUpSlowsTheRobot compares against this speed.
    /// </summary>
    [Fact]
    public void MenuRobotWalksForward()
    {
        Start();
        var robot = Obj("Robot");
        var output = Run("wait 1");
        Assert.True(robot.transform.position.z > 4.5f);
        Assert.Contains("sound: step", output);
    }

    /// <summary>
    /// Robots shows the selection panel and CloseRobots hides it. Tapping Robot2 swaps the cloned
    /// model on the menu and saves 2. The in-game Player then carries Robot2Model(Clone) as its
    /// first child, so the choice survives the scene change.
    /// </summary>
    [Fact]
    public void ChosenRobotIsSavedAndUsedInTheGame()
    {
        Start();
        Assert.Contains("+RobotSelect", Run("tap Robots"));
        Assert.Contains("-RobotSelect", Run("tap CloseRobots"));
        var output = Run("tap Robots", "tap Robot2");
        Assert.Contains("+Robot2Model(Clone)", output);
        Assert.Contains("-Robot1Model(Clone)", output);
        Assert.Equal(2, PlayerPrefs.GetInt("robot"));
        Run("tap Play");
        Assert.Equal("Robot2Model(Clone)", Obj("Player").transform.GetChild(0).gameObject.name);
    }

    /// <summary>
    /// 'level' holds the furthest level reached, counted from zero, and 'levelN' holds the stars of
    /// button N+1. So level0 = 2 gives Level1 two red stars and no third. With level = 2, buttons
    /// up to Level3 are unlocked and Level4 answers that it is locked.
    /// </summary>
    [Fact]
    public void LevelSelectionUnlocksReachedLevelsAndStartsTheTappedOne()
    {
        Start(("level", 2), ("level0", 2));
        var output = Run("tap Levels");
        Assert.Contains("scene: levels", output);
        Assert.Contains("Level1 Star2: red", output);
        Assert.DoesNotContain("Level1 Star3", output);
        Assert.Contains("Level3: unlocked", output);
        Assert.Contains("Level4 is locked", Run("tap Level4"));
        // The chosen level wins over the saved one.
        Assert.Contains("LevelText: LEVEL: 2 of 25", Run("tap Level2"));
        // Starting the tapped level leaves no 'loading' save behind.
        Assert.False(PlayerPrefs.HasKey("loading"));
    }

    /// <summary>
    /// Level index 1 starts with a 30 s timer, so 0.3 s in it reads 29.xx. The hint is still being
    /// typed, so only a short prefix of its sentence shows. After 30 more seconds the death menu
    /// opens with the time-out reason.
    /// </summary>
    [Fact]
    public void LevelCountsDownWithItsHintAndEndsWhenTimeIsGone()
    {
        Start(("level", 1));
        var output = Run("tap Play", "wait 0.3");
        Assert.Contains("LevelText: LEVEL: 2 of 25", output);
        Assert.Contains("sound: anna_scancharges", output);
        Assert.Matches(@"Timer: 29\.\d\d\r?\n", output);
        var hint = Obj("Tutorial").GetComponent<Text>().text;
        Assert.True(hint.Length > 0 && hint.Length < 20 && "Scan charges are limited per world".StartsWith(hint));
        output = Run("wait 30");
        Assert.Contains("+DeathMenu", output);
        Assert.Contains("DeathReason: Your time is gone.", output);
    }

    /// <summary>
    /// With no saves the tutorial level runs. The stick does nothing until Scan is tapped: the Scan
    /// button is tinted away from white and the player stays at x 0. After the scan, the joystick
    /// appears; two seconds of walking then play the portal voice and change the hint.
    /// </summary>
    [Fact]
    public void TutorialWaitsForScanThenForTheStick()
    {
        Start();
        Run("tap Play", "wait 0.5", "stick 0 1", "wait 0.5");
        Assert.NotEqual(Color.white, Obj("Scan").GetComponent<Image>().color);
        Assert.Equal(0, Obj("Player").transform.position.x, 3);
        var output = Run("stick 0 0", "tap Scan", "wait 1");
        Assert.Contains("+JoystickButton", output);
        Assert.Contains("Tutorial: Use joystick to move", output);
        output = Run("stick 0 1", "wait 2");
        Assert.Contains("sound: anna_portal", output);
        Assert.Contains("Tutorial: Now use scan and joystick to move to portal", output);
    }

    /// <summary>
    /// The level starts with 3 scan charges, since the first tap prints Charges: 2. A scan raises
    /// the visible count from 1 to 2 for the scan time. Once all three charges are spent and 2.1 s
    /// have passed, a further tap prints neither a charge count nor a visible count.
    /// </summary>
    [Fact]
    public void ScannerShowsPiecesForScanTimeAndSpendsCharges()
    {
        Start(("level", 1));
        Assert.Contains("visible: 1", Run("tap Play"));
        Assert.Contains("visible: 2", Run("wait 0.3"));
        Assert.Contains("visible: 1", Run("wait 2"));
        var output = Run("tap Scan");
        Assert.Contains("Charges: 2", output);
        Assert.Contains("visible: 2", output);
        Run("tap Scan", "tap Scan", "wait 2.1");
        output = Run("tap Scan");
        Assert.DoesNotContain("Charges", output);
        Assert.DoesNotContain("visible", output);
    }

    /// <summary>
    /// Stick 0 1 moves the player along +x, ending between x 2.3 and 2.7 after half a second, on
    /// the floor at y 1. Stick -1 0 moves it along +z, and within 1.5 s it leaves the floor and
    /// dies by falling.
    /// </summary>
    [Fact]
    public void JoystickMovesThePlayerAndGravityDropsItOffTheFloor()
    {
        Start(("level", 1));
        Run("tap Play", "wait 1");
        var player = Obj("Player").transform;
        Run("stick 0 1", "wait 0.5", "stick 0 0");
        Assert.InRange(player.position.x, 2.3f, 2.7f);
        Assert.Equal(1, player.position.y, 3);
        var output = Run("stick -1 0", "wait 1.5");
        Assert.True(player.position.z > 4);
        Assert.Contains("DeathReason: You have fallen.", output);
    }

    /// <summary>
    /// Each block restarts on another level chosen by the 'loading' save. On the default level,
    /// touching the enemy kills the player and the enemy stays drawn. On level 5, the falling floor
    /// holds at y 0 for a while after being stepped on, then drops to -10 with the player. On level
    /// 17, the opener lifts the closed door to y 5. On level 8, walking to the exit ends nothing
    /// until the gates are opened and the portal appears.
    /// </summary>
    [Fact]
    public void LevelPiecesActOnThePlayer()
    {
        Start();
        var output = Run("tap Play", "wait 1", "tap Scan", "stick 0 -1", "wait 0.3");
        Assert.Contains("DeathReason: You were hit.", output);
        Assert.True(Obj("Enemy").GetComponent<MeshRenderer>().enabled);

        Start(("loading", 3));
        Run("tap Play", "wait 1", "stick 0 1", "wait 1", "stick 0 0");
        Assert.InRange(Obj("Player").transform.position.x, 3.2f, 4);

        Start(("loading", 5));
        output = Run("tap Play", "wait 1", "stick 0 1", "wait 0.6", "stick 0 0", "wait 1.5");
        Assert.Equal(0, Obj("FallingFloor").transform.position.y, 3);
        output = Run("wait 1.5");
        Assert.Equal(-10, Obj("FallingFloor").transform.position.y, 3);
        Assert.Contains("DeathReason: You have fallen.", output);

        Start(("loading", 17));
        Assert.Contains("sound: hitOpener", Run("tap Play", "wait 1", "stick 1 0", "wait 0.8"));
        Assert.Equal(5, Obj("DoorClosed").transform.position.y, 3);

        Start(("loading", 8));
        Assert.DoesNotContain("+ShowInfo", Run("tap Play", "wait 1", "stick 0 1", "wait 1.6"));
        Start(("loading", 8));
        output = Run("tap Play", "wait 1", "stick 1 0", "wait 0.8");
        Assert.Contains("sound: openGates", output);
        Assert.Contains("+Portal", output);
        Assert.Contains("+ShowInfo", Run("stick 0 1", "wait 1.6"));
    }

    /// <summary>
    /// Finishing level index 1 within about 2.6 s earns three stars, saved under level1, and one
    /// point. Next logs an analytics event and opens LEVEL: 3 OF 25 in capitals. It also saves
    /// level 2 and the point, and writes shrink_pw.
    /// </summary>
    [Fact]
    public void ExitRatesTheLevelAndNextSavesProgress()
    {
        Start(("level", 1));
        var output = Run("tap Play", "wait 1", "stick 0 1", "wait 1.6", "stick 0 0");
        Assert.Contains("+ShowInfo", output);
        Assert.Contains("+Star3", output);
        Assert.Equal(3, PlayerPrefs.GetInt("level1"));
        Assert.Equal(1, Find<PlayerMovement>().points);
        output = Run("tap Next");
        Assert.Contains("analytics: Levels NewLevel 2 2", output);
        Assert.Contains("LevelText: LEVEL: 3 OF 25", output);
        Assert.Contains("Level3: unlocked", output);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal(1, PlayerPrefs.GetInt("points"));
        Assert.True(PlayerPrefs.HasKey("shrink_pw"));
    }

    /// <summary>
    /// Seeds three stars for each of the first 24 levels and starts at index 24, the last of 25.
    /// Finishing it with three more gives 25 × 3 = 75 of 75.
    /// </summary>
    [Fact]
    public void LastLevelFinishesTheGameWithTheStarTotal()
    {
        Start(Enumerable.Range(0, 24).Select(level => ("level" + level, 3)).Append(("level", 24)).ToArray());
        Run("tap Play", "wait 1", "stick 0 1", "wait 1.6", "stick 0 0");
        var output = Run("tap Next");
        Assert.Contains("+GameFinished", output);
        Assert.Contains("SumStars: GAME FINISHED\n75 of 75 STARS", output);
    }

    /// <summary>
    /// The first death shows the share of players who died less, with no Offer. Playing again and
    /// dying a second time shows Offer, which Skip hides. LevelSelect swaps the game canvas for the
    /// levels canvas and scrolls to the top (normalized y 1). The second Start checks Menu and
    /// QuitGame from the death menu.
    /// </summary>
    [Fact]
    public void DeathMenuOffersSkipPlayAgainMenuQuitAndLevelSelect()
    {
        Start();
        var output = Run("tap Play", "wait 1", "tap Scan", "stick 0 -1", "wait 0.3", "stick 0 0");
        Assert.Matches(@"DeathReason: You were hit\. You died less than \d+\.\d\d% players, keep trying!", output);
        Assert.DoesNotContain("+Offer", output);
        output = Run("tap PlayAgain", "stick 0 -1", "wait 0.3", "stick 0 0");
        Assert.Contains("-DeathMenu", output);
        Assert.Contains("sound: hitEnemy", output);
        Assert.Contains("+Offer", output);
        Assert.Contains("-Offer", Run("tap Skip"));
        output = Run("tap LevelSelect");
        Assert.Contains("+LevelsCanvas", output);
        Assert.Contains("-GameCanvas", output);
        Assert.Equal(1, Find<ScrollRect>().normalizedPosition.y);

        Start();
        Run("tap Play", "wait 1", "tap Scan", "stick 0 -1", "wait 0.3");
        Assert.Contains("scene: menu", Run("tap Menu"));
        Run("tap Play", "wait 1", "tap Scan", "stick 0 -1", "wait 0.3");
        Assert.Contains("quit", Run("tap QuitGame"));
        Assert.True(Engine.quit);
    }

    /// <summary>
    /// The power 0.3 takes the scale from 1 to 1 − 0.3 = 0.7, and the default shrink time of 1 s
    /// restores 1 between 0.9 s and 1.1 s later.
    /// </summary>
    [Fact]
    public void ShrinkTakesPowerOffTheScaleForShrinkTime()
    {
        Start(("level", 1), ("shrink_pw", 0));
        // Start seeds only ints, and the stub's GetFloat gives 0 for a key holding an int, so the
        // power is rewritten as a float.
        PlayerPrefs.SetFloat("shrink_pw", 0.3f);
        Run("tap Play", "wait 1");
        var player = Obj("Player").transform;
        Assert.Contains("ShrinkText: 0 LEFT", Run("tap Shrink"));
        Assert.Equal(0.7f, player.localScale.x, 3);
        Run("wait 0.9");
        Assert.Equal(0.7f, player.localScale.x, 3);
        Run("wait 0.2");
        Assert.Equal(1, player.localScale.x, 3);
    }

    /// <summary>
    /// Saved points 3 plus 1 for finishing the level, minus three upgrades, leave 1. The defaults
    /// are shrink power 0.1, shrink time 1 s and scan time 2 s, and one tap each adds 0.1, 0.5 and
    /// 0.5. ResetStats returns shrink power and scan time to 0.1 and 2.
    /// </summary>
    [Fact]
    public void UpgradesSpendPointsAndResetStatsRefundsThem()
    {
        Start(("level", 1), ("points", 3));
        Run("tap Play", "wait 1", "stick 0 1", "wait 1.6", "stick 0 0");
        var player = Find<PlayerMovement>();
        Run("tap ShrinkPower", "tap ShrinkTime", "tap ScanTime");
        Assert.Equal(1, player.points);
        Assert.Equal(0.2f, player.shrink_power, 3);
        Assert.Equal(1.5f, player.shrink_time, 3);
        Assert.Equal(2.5f, player.scan_time, 3);
        Run("tap ResetStats");
        Assert.Equal(1, player.points);
        Assert.Equal(0.1f, player.shrink_power, 3);
        Assert.Equal(2f, player.scan_time, 3);
    }

    /// <summary>
    /// DecreaseSpeed makes the menu robot cover 4.5 units per second, against more than 4.5
    /// unchanged. IncreaseRange is checked by the furthest cloned tile, which is at z 30 after 1.6
    /// s.
    /// </summary>
    [Fact]
    public void LevelUpSlowsTheRobotOrWidensTheSpawnGap()
    {
        Start();
        Assert.Contains("+LevelUp", Run("tap Upgrade"));
        Assert.Contains("-LevelUp", Run("tap DecreaseSpeed"));
        var robot = Obj("Robot").transform;
        var z = robot.position.z;
        Run("wait 1");
        Assert.Equal(4.5f, robot.position.z - z, 2);

        Start();
        Run("tap Upgrade", "tap IncreaseRange", "wait 1.6");
        Assert.Equal(30, Engine.objects.Where(o => o.name == "Tile(Clone)").Max(o => o.transform.position.z));
    }

    /// <summary>
    /// Pressing R in a level clears every save, including the robot key that tapping Play wrote.
    /// </summary>
    [Fact]
    public void KeyRDeletesAllSaves()
    {
        Start(("level", 1));
        Run("tap Play", "wait 1.1", "key R");
        Assert.False(PlayerPrefs.HasKey("level"));
        Assert.False(PlayerPrefs.HasKey("robot"));
    }

    /// <summary>
    /// Half a second in, the camera is still flying in, so its offset from the player differs. By
    /// 1.1 s it sits at (-6, 4, 0) from the player and keeps that offset while the player moves.
    /// </summary>
    [Fact]
    public void CameraFliesInThenFollowsAtItsStartOffset()
    {
        Start(("level", 1));
        Run("tap Play", "wait 0.5");
        var camera = Obj("Camera").transform;
        var player = Obj("Player").transform;
        var offset = new Vector3(-6, 4, 0);
        Assert.NotEqual(offset, camera.position - player.position);
        Run("wait 0.6");
        Assert.Equal(offset, camera.position - player.position);
        Run("stick 0 1", "wait 0.5");
        Assert.Equal(offset, camera.position - player.position);
    }

    /// <summary>
    /// On level index 2, MovingEnemy moves during play. After two seconds of walking the
    /// LevelManager is paused, ForwardEnemy has stayed within its bounce range, and MovingEnemy no
    /// longer moves.
    /// </summary>
    [Fact]
    public void MovingObstaclesMoveAndStandStillWhilePaused()
    {
        Start(("loading", 2));
        Run("tap Play", "wait 0.1");
        var enemy = Obj("MovingEnemy").transform;
        var before = enemy.position;
        Run("wait 0.5");
        Assert.NotEqual(before, enemy.position);
        Run("wait 0.5", "stick 1 0", "wait 2");
        Assert.InRange(Obj("ForwardEnemy").transform.position.z, -4.1f, -1.9f); // bounces between z -4 and -2
        Assert.True(Find<LevelManager>().pause);
        before = enemy.position;
        Run("wait 0.5");
        Assert.Equal(before, enemy.position);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Start();
        Assert.Contains("quit", Run("tap Quit"));
        Assert.True(Engine.quit);
    }
}
