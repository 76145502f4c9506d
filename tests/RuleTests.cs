/*
 * Checks the numbers behind the game's jobs: stars against time left, the death share, when a
 * point is earned, upgrade caps and costs, shrinks per life, the blind zone's scan range and the
 * stored bonus. Each case restarts from seeded saves through Play.Start. Related cases share one
 * test, so a later block may rely on saves the earlier one left.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules that the jobs rest on, related cases together.</summary>
public class RuleTests
{
    /// <summary>
    /// Together these walk the player from the start of level index 1 to its exit and then let go
    /// of the stick.
    /// </summary>
    const string ToExit = "stick 0 1", Walk = "wait 1.6", Stop = "stick 0 0";

    [Fact]
    public void StarsFollowTheTimeLeftAgainstTheStarsTime()
    {
        // On the 30 s timer, the time left at the exit is about 30 − 1 − 1.6 = 27.4, 16.4 and 7.4
        // s. These give 3, 2 and 1 stars, so the star cut-offs lie between those values.
        foreach (var (wait, stars) in new[] { ("wait 1", 3), ("wait 12", 2), ("wait 21", 1) })
        {
            Start(("level", 1));
            var output = Run("tap Play", wait, ToExit, Walk, Stop);
            Assert.Equal(stars, PlayerPrefs.GetInt("level1"));
            Assert.Equal(stars == 3, output.Contains("+Star3"));
            Assert.Equal(stars >= 2, output.Contains("+Star2"));
        }
    }

    [Fact]
    public void DyingMoreOftenOnALevelLowersTheShare()
    {
        Start();
        Run("tap Play", "wait 1", "tap Scan");
        // All three deaths happen on one level without restarting, and the printed share has to
        // fall each time: from 80–100, to 80–85, to 60–80.
        foreach (var (low, high) in new[] { (80, 100), (80, 85), (60, 80) })
        {
            var output = Run("stick 0 -1", "wait 0.3", Stop, "tap PlayAgain");
            var share = float.Parse(Regex.Match(output, @"less than ([\d.]+)%").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.InRange(share, low, high);
        }
    }

    [Fact]
    public void OnlyANewlyReachedLevelGivesAPoint()
    {
        // A furthest level of 3 while replaying index 1 keeps the 5 points. Finishing the furthest
        // level itself adds one, so 5 becomes 6.
        Start(("level", 3), ("points", 5), ("loading", 1));
        Run("tap Play", "wait 1", ToExit, Walk, Stop);
        Assert.Equal(5, Find<PlayerMovement>().points);

        Start(("level", 1), ("points", 5));
        Run("tap Play", "wait 1", ToExit, Walk, Stop);
        Assert.Equal(6, Find<PlayerMovement>().points);
    }

    [Fact]
    public void UpgradesStopAtTheirCapsAndNeedAPoint()
    {
        // The 19 points plus 1 for finishing make 20. Shrink power caps at 0.7 after 6 buys from
        // 0.1, shrink time at 3 after 4 buys from 1, and scan time at 4 after 4 buys from 2. That
        // leaves 20 − 14 = 6, and taps at a cap cost nothing.
        Start(("level", 1), ("points", 19));
        Run("tap Play", "wait 1", ToExit, Walk, Stop);
        var player = Find<PlayerMovement>();
        for (int i = 0; i < 6; i++)
            Run("tap ShrinkPower", "tap ShrinkTime", "tap ScanTime");
        Assert.Equal(0.7f, player.shrink_power, 3);
        Assert.Equal(3f, player.shrink_time, 3);
        Assert.Equal(4f, player.scan_time, 3);
        Assert.Equal(20 - 6 - 4 - 4, player.points);

        Start(("level", 1));
        // The single earned point goes to ShrinkPower, so ShrinkTime finds none and shrink time
        // stays at 1.
        Run("tap Play", "wait 1", ToExit, Walk, Stop, "tap ShrinkPower", "tap ShrinkTime");
        Assert.Equal(0, Find<PlayerMovement>().points);
        Assert.Equal(1f, Find<PlayerMovement>().shrink_time, 3);
    }

    [Fact]
    public void ShrinkIsOncePerLife()
    {
        // Key E shrinks by the default power 0.1. Once it wears off, neither E nor the Shrink
        // button shrinks again in the same life. Dying and tapping PlayAgain gives one shrink
        // back, shown as LEFT: 1.
        Start(("level", 1));
        Run("tap Play", "wait 1", "key E");
        var player = Obj("Player").transform;
        Assert.Equal(0.9f, player.localScale.x, 3);
        Run("wait 1.1", "tap Shrink", "key E");
        Assert.Equal(1f, player.localScale.x, 3);
        Run("stick 1 0", "wait 2", Stop);
        Assert.Contains("ShrinkText: LEFT: 1", Run("tap PlayAgain"));
        Run("key E");
        Assert.Equal(0.9f, player.localScale.x, 3);
    }

    [Fact]
    public void BlindZoneCutsTheScanRangeUntilTheNextLife()
    {
        // Walking through level 16's blind zone cuts the scan range to 5, so a scan there shows
        // nothing. After a death and PlayAgain the range is back to 55, and a scan shows 3 pieces.
        Start(("loading", 16));
        Run("tap Play", "wait 2.5", ToExit, "wait 0.3", "stick 0 -1", "wait 0.6", Stop);
        var scanner = Find<ScannerEffectDemo>();
        Assert.Equal(5, scanner.ScanRange);
        Assert.DoesNotContain("visible", Run("tap Scan"));
        Run("stick 1 0", "wait 2", Stop, "tap PlayAgain", "wait 2.5");
        Assert.Equal(55, scanner.ScanRange);
        Run("stick 0 -1", "wait 0.3", Stop);
        Assert.Contains("visible: 3", Run("tap Scan"));
    }

    [Fact]
    public void StoredBonusIsUsedByOnePlayAgain()
    {
        // A saved bonus of 1 makes the next PlayAgain start with 5 charges instead of 3 and a
        // timer in the 34s instead of below 30. The bonus key is then deleted, so the PlayAgain
        // after that is back to 3 charges.
        Start(("bonus", 1));
        Run("tap Play", "wait 1", "tap Scan", "stick 0 -1", "wait 0.3", Stop);
        var output = Run("tap PlayAgain");
        Assert.Contains("Charges: 5", output);
        Assert.Matches(@"Timer: 34\.\d\d", output);
        Assert.False(PlayerPrefs.HasKey("bonus"));
        Run("stick 0 -1", "wait 0.3", Stop);
        Assert.Contains("Charges: 3", Run("tap PlayAgain"));
    }
}
