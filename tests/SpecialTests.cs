/*
 * Checks the specials picked up or activated during a run: the icons and bars that show them, how
 * long they last, and the effects of double coins, shield, double jump, slow time and magnet. It
 * also checks how later specials fill the second slot and that leaving a run ends them. The
 * helpers read the Game's tweener and sprite lines: a bar counts as shown while its tweener is
 * listed, and Fill reads how full the first bar is. Runs come from RunTests.Run, with each seed
 * chosen so that a given special is met.
 */
using System;
using System.Linq;
using Xunit;

// Issue 4: the specials.
public class SpecialTests
{
    /// <summary>
    /// A name test for Drive that matches every special pickup.
    /// </summary>
    static readonly Func<string, bool> Special = n => n.StartsWith("Special");

    /// <summary>
    /// Contains is case-sensitive here, so "specialTweener" does not match "secondSpecialTweener"
    /// and the two bars are told apart.
    /// </summary>
    static bool FirstBar(Game g) { return g.Line("tweeners:").Contains("specialTweener"); }
    static bool SecondBar(Game g) { return g.Line("tweeners:").Contains("secondSpecialTweener"); }

    /// <summary>Whether the first bar shows with that special's icon alone.</summary>
    static bool Picked(Game g, string icon)
    {
        // Second-slot sprites start with "secondSpecialSprite_" and are not counted, so this is
        // true only when the given icon is the one first-slot icon listed.
        return FirstBar(g) && g.Line("sprites:").Split(", ").Where(s => s.StartsWith("specialSprite_")).SequenceEqual(new[] { "specialSprite_" + icon });
    }

    static float Fill(Game g)
    {
        // The fill sprite is listed as its name, then a space and a number; with no number it
        // counts as full, 1. The invariant culture reads the number with a decimal point whatever
        // the machine's culture.
        string fill = g.Line("sprites:").Split(", ").First(s => s.StartsWith("filledSpecialSprited"));
        return fill.Contains(' ') ? float.Parse(fill.Split(' ')[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
    }

    static int Coins(Game g) { return int.Parse(g.Line("label statsTotalCoinsLabel:")); }

    [Fact]
    public void PickedSpecialShowsItsIconAndABarThatEmptiesOverTenSeconds()
    {
        // Seed 6 meets a double coins special first.
        using var game = RunTests.Run(6);
        Assert.True(game.Drive(60, Special, FirstBar), game.Screen);
        Assert.True(Picked(game, "2x"), game.Screen);
        game.Drive(5);
        // The bar empties over ten seconds: about half full after five, still shown at 9.5 and
        // gone by 10.5.
        Assert.InRange(Fill(game), 0.4f, 0.6f);
        game.Drive(4.5f);
        Assert.True(FirstBar(game));
        game.Drive(1);
        Assert.False(FirstBar(game));
        // Later a slow time is picked while a shield runs: it shows on the second bar.
        Assert.True(game.Drive(60, Special, SecondBar), game.Screen);
        Assert.True(FirstBar(game));
        Assert.True(Picked(game, "block"), game.Screen);
        Assert.Contains("secondSpecialSprite_time", game.Line("sprites:"));
    }

    [Fact]
    public void ShieldBreaksOnABarrierInsteadOfTheRunner()
    {
        using var game = RunTests.Run(1);
        Assert.True(game.Drive(60, n => n == "Special_Blocker", g => Picked(g, "block")), game.Screen);
        // Straight into the next barrier, well within the shield's ten seconds.
        Assert.True(game.Drive(8, Game.IsBarrier, g => !FirstBar(g)), game.Screen);
        Assert.False(game.Dead, game.Screen);
        // A fill above 0.1 means the bar ended early, so the barrier, not the ten seconds, ended
        // the shield.
        Assert.True(Fill(game) > 0.1f, game.Screen);
        // The barrier went with the shield.
        Assert.DoesNotContain(game.Ahead, o => Game.IsBarrier(o.name) && Math.Abs(o.across) < 2f && o.along < 2f);
    }

    [Fact]
    public void DoubleJumpJumpsHigherWithTheSpringSound()
    {
        using var game = RunTests.Run(3);
        Assert.True(game.Drive(60, Special, FirstBar), game.Screen);
        Assert.True(Picked(game, "jump"), game.Screen);
        game.Do("key up");
        game.Do("wait 0.3");
        // 0.3 seconds after the jump the runner is above 6, while a plain jump stays below 5 in
        // LeavingARunEndsItsSpecials.
        Assert.True(game.Position[1] > 6f, game.Screen);
        Assert.Contains("puloMolaClip", game.Screen);
    }

    [Fact]
    public void SlowTimeSlowsTheGameUntilItEnds()
    {
        using var game = RunTests.Run(2);
        Assert.True(game.Drive(90, Special, g => Picked(g, "time")), game.Screen);
        game.Drive(4);
        // Four seconds after the pick the time scale is 0.4; four seconds after the bar goes, it
        // is back to 1.
        Assert.EndsWith("time scale 0.4", game.Line("quality:"));
        Assert.True(game.Drive(30, until: g => !FirstBar(g)), game.Screen);
        game.Drive(4);
        Assert.EndsWith("time scale 1", game.Line("quality:"));
    }

    [Fact]
    public void DoubleCoinsCountTwoACoin()
    {
        using var game = RunTests.Run(3);
        Assert.True(game.Drive(60, n => n == "Special_2x", g => Picked(g, "2x")), game.Screen);
        int before = Coins(game);
        Assert.True(game.Drive(10, n => n == "Coin", g => Coins(g) > before), game.Screen);
        // Each coin adds 2 while double coins is active: the count rises by exactly 2 at the first
        // coin taken.
        Assert.Equal(before + 2, Coins(game));
    }

    [Fact]
    public void MagnetPullsInTheCoinsOfTheOtherLanes()
    {
        using var game = RunTests.Run(4);
        Assert.True(game.Drive(60, Special, g => Picked(g, "magnet")), game.Screen);
        // Stays in its lane while the coins of the other lanes come in.
        Assert.True(game.Drive(10, n => false, g => g.Ahead.Count(o => o.name == "Coin" && Math.Abs(o.across) > 3f && o.along < 15f) >= 3), game.Screen);
        int lane = game.Lane, before = Coins(game);
        var beside = game.Ahead.Count(o => o.name == "Coin" && Math.Abs(o.across) > 3f && o.along < 15f);
        game.Do("wait 1.5");
        Assert.Equal(lane, game.Lane);
        // Within 1.5 seconds the runner, still in its lane, has gained at least one coin for each
        // of those coins.
        Assert.True(Coins(game) >= before + beside, game.Screen);
    }

    [Fact]
    public void SecondSlotTakesALaterSpecialAndEachEffectIsUndoneAtItsEnd()
    {
        using var game = RunTests.Run(5);
        game.Do("wait 2");
        // ActivateSpecial is called directly on SpecialController, with no pickup.
        game.Do("click SpecialController ActivateSpecial SlowTime");
        game.Do("click SpecialController ActivateSpecial DoubleJump");
        // A third special replaces the second, whose effect ends at once.
        game.Do("click SpecialController ActivateSpecial Magnet");
        game.Do("wait 0.1");
        // Slow time keeps the first slot, and the magnet now shows in the second.
        Assert.True(Picked(game, "time"), game.Screen);
        Assert.Contains("secondSpecialSprite_magnet", game.Line("sprites:"));
        game.Do("key up");
        game.Do("wait 0.3");
        // Without the spring sound the jump is a plain one, so the replaced double jump was
        // undone.
        Assert.DoesNotContain("puloMolaClip", game.Screen);
        game.Do("wait 30");
        // After 30 seconds both bars are gone, the time scale is 1 again and the runner has not
        // died.
        Assert.False(game.Dead || FirstBar(game) || SecondBar(game), game.Screen);
        Assert.EndsWith("time scale 1", game.Line("quality:"));
    }

    [Fact]
    public void LeavingARunEndsItsSpecials()
    {
        using var game = RunTests.Run(3);
        game.Do("wait 2");
        // Double jump is active when the run is left through the pause menu and a new run starts
        // from Home.
        game.Do("click SpecialController ActivateSpecial DoubleJump");
        game.Do("click layoutGame PauseGame_Callback");
        game.Do("click layoutGame ExitGame_Callback");
        game.Do("click layoutHome StartGame_Callback");
        game.Do("wait 2");
        Assert.False(FirstBar(game));
        game.Do("key up");
        game.Do("wait 0.3");
        // The new run has no bar and jumps plainly, with the plain jump sound and a height below
        // 5.
        Assert.Contains("puloClip", game.Screen);
        Assert.True(game.Position[1] < 5f, game.Screen);
    }
}
