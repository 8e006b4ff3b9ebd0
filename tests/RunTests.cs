/*
 * Drives single runs through Game commands and checks what the screen lines report: moving
 * forward, steering by keys and swipes, corners, coins and balls, barriers and death, the end
 * screen and its tiers, pause and quit dialogs, and the saved sound and quality settings. Run
 * starts a run from Home for the Flamengo team with the given preferences, and SpecialTests uses
 * it too. The counts and distances asserted below are tied to the seed each test passes.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Issue 3: a run.
public class RunTests
{
    /// <summary>
    /// CURRENT_TEAM=11 is appended after the caller's lines; it is the team whose
    /// TEAM_SCORE_FLAMENGO and TEAM_DISTANCE_FLAMENGO entries the end screen updates. The run
    /// starts at once, and the caller disposes the returned game.
    /// </summary>
    internal static Game Run(int seed, params string[] prefLines)
    {
        var game = new Game(seed, prefLines: prefLines.Append("CURRENT_TEAM=11").ToArray());
        game.Do("click layoutHome StartGame_Callback");
        return game;
    }

    /// <summary>
    /// Reads a label's value as an integer, dropping a trailing m so a distance such as "9m" parses
    /// as 9.
    /// </summary>
    static int Number(Game game, string label) { return int.Parse(game.Line("label " + label + ":").TrimEnd('m')); }

    [Fact]
    public void StartingARunFromHomeRunsForward()
    {
        using var game = Run(1);
        Assert.Equal("Game", game.Line("layout:"));
        Assert.Equal("gameSoundtrack, not muted", game.Line("music:"));
        game.Do("wait 5");
        int distance = Number(game, "statsTotalDistanceLabel");
        // After five seconds the HUD distance is above zero and Position[2], the z coordinate, is
        // past 10.
        Assert.True(distance > 0 && game.Position[2] > 10f, game.Screen);
        game.Do("wait 1");
        Assert.True(Number(game, "statsTotalDistanceLabel") > distance, game.Screen);
    }

    [Fact]
    public void KeysAndSwipesSteerJumpAndSlide()
    {
        using var game = Run(5);
        game.Do("wait 2");
        // Each pair is an input and the lane expected half a second later. From lane 0, left gives
        // -1 and a second left stays at -1; right twice gives 0 then 1, and a third right stays at
        // 1. Sideways swipes of 200 move one lane, even with a vertical part of 10.
        foreach (var (input, lane) in new[] { ("key left", -1), ("key left", -1), ("key right", 0), ("key right", 1), ("key right", 1), ("swipe -200 0", 0), ("swipe -200 10", -1), ("swipe 200 0", 0) })
        {
            game.Do(input);
            game.Do("wait 0.5");
            Assert.Equal(lane, game.Lane);
            // Lanes lie 5 apart on x, checked within 0.5.
            Assert.Equal(lane * 5f, game.Position[0], 0.5f);
        }
        foreach (string up in new[] { "key up", "swipe 0 200" })
        {
            game.Do(up);
            game.Do("wait 0.15");
            // A jump key or upward swipe lifts the runner above 1 within 0.15 seconds and lands it
            // back at exactly 0 within a second.
            Assert.True(game.Position[1] > 1f, game.Screen);
            game.Do("wait 1");
            Assert.Equal(0f, game.Position[1]);
        }
        foreach (string down in new[] { "key down", "swipe 0 -200" })
        {
            game.Do(down);
            // The slide animation shows within 0.05 seconds of a down key or swipe.
            Assert.Contains("animation slide", game.Do("wait 0.05"));
            game.Do("wait 0.5");
        }
        // Down in the air drops the runner at once, and the landing turns into a slide.
        game.Do("key up");
        game.Do("wait 0.15");
        game.Do("key down");
        game.Do("wait 0.1");
        Assert.Equal(0f, game.Position[1]);
        Assert.Contains("animation slide", game.Screen);
    }

    [Fact]
    public void CornersTurnTheHeadingAndLayOutTheNextLeg()
    {
        using var game = Run(1);
        foreach (string heading in new[] { "ForwardX", "NegativeZ", "NegativeX", "ForwardZ" })
        {
            // The runner must reach each of the four headings, in this order, within 120 seconds.
            // Then, 1.5 seconds after each turn, objects of the new leg must lie ahead.
            Assert.True(game.Drive(120, until: g => g.Line("runner:").Contains("heading " + heading)), game.Screen);
            game.Drive(1.5f);
            Assert.NotEmpty(game.Ahead);
        }
    }

    [Fact]
    public void CoinsAndBallsCountOnTheHud()
    {
        using var game = Run(1);
        // Drive takes a time limit, a test on object names and a stop condition, and returns
        // whether the condition was met in time.
        Assert.True(game.Drive(60, n => n == "Coin", g => Number(g, "statsTotalCoinsLabel") >= 3), game.Screen);
        int coins = 0;
        // The assignment inside the condition compares false for any nonnegative count, so it only
        // stores the coin count on each check until the ball text tweener shows. Short-circuiting
        // then keeps the count from the check before the ball was taken, and the next assert needs
        // at least 10 more than that.
        Assert.True(game.Drive(120, n => n == "Ball", g => g.Line("tweeners:").Contains("ballSpecialTextTweener") || (coins = Number(g, "statsTotalCoinsLabel")) < 0), game.Screen);
        Assert.True(Number(game, "statsTotalCoinsLabel") >= coins + 10, game.Screen);
    }

    [Theory]
    [InlineData("Badu", 6)]
    [InlineData("Jijo", 5)]
    public void DeathOnABarrierShowsTheEndScreenAndKeepsTheTeamScore(string character, int coins)
    {
        // CURRENT_CHARACTER 2 picks Jijo and 0 picks Badu.
        using var game = Run(14, "CURRENT_CHARACTER=" + (character == "Jijo" ? 2 : 0));
        game.Do("wait 30");
        // Seed 14 dies on a barrier within thirty seconds.
        Assert.True(game.Dead);
        Assert.Equal("End", game.Line("layout:"));
        game.Do("wait 5");
        // Five coins picked up; Badu gets 20% more, in the run's coins and in the total.
        Assert.Equal(coins, Number(game, "scoreCoinsLabel"));
        // The total is printed with two decimals after a comma.
        Assert.Equal(coins + ",00", game.Line("label totalCoinsLabel:"));
        Assert.Equal(9, Number(game, "scoreDistanceLabel"));
        // A total of 5 or 6 shows the lowest tier, which EndScreenTierFollowsTheTeamsTotalCoins
        // bounds at 20.
        Assert.Equal("conquista_1sandalha", game.Line("objects:"));
        // The tip label must be text found in Resources/dicas.xml.
        Assert.Contains(game.Line("label dicasTextoLabel:"), File.ReadAllText("Resources/dicas.xml"));
        Assert.Equal(character == "Jijo", game.Line("sprites:").Contains("jijo20percenteSprite"));
        // The saved prefs file holds this run's coins and distance as Flamengo's totals.
        Assert.Contains("TEAM_SCORE_FLAMENGO=" + coins, File.ReadAllText(game.Prefs));
        Assert.Contains("TEAM_DISTANCE_FLAMENGO=9", File.ReadAllText(game.Prefs));
    }

    [Fact]
    public void EndScreenRestartsWithThePoolsTakenBackOrGoesHome()
    {
        using var game = Run(14);
        game.Do("wait 30");
        // The track line begins with the number of objects out.
        int outAtDeath = int.Parse(game.Line("track:").Split(' ')[0]);
        game.Do("click layoutEndGame RestartGame_Callback");
        Assert.Equal("Game", game.Line("layout:"));
        // Restart puts a live runner back at the origin.
        Assert.Contains("position (0.0, 0.0, 0.0), alive", game.Screen);
        // Only the new leg is out: without taking the pools back, the 148 still out at the death would be on top.
        Assert.Equal(148, outAtDeath);
        Assert.True(int.Parse(game.Line("track:").Split(' ')[0]) < 200, game.Screen);
        game.Do("wait 30");
        game.Do("click layoutEndGame ExitGame_Callback");
        Assert.Equal("Home", game.Line("layout:"));
        Assert.Equal("menuSoundtrack, not muted", game.Line("music:"));
        // Going home takes every pooled object back.
        Assert.StartsWith("0 objects out", game.Line("track:"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void StrafingIntoABarrierInTheNextLaneBumpsTheRunnerBack(int from)
    {
        using var game = Run(1);
        // Finds a barrier, other than the slide-under kind, about 5 to the side, in a lane that
        // exists (the runner's lane plus that side stays within -1..1), and between 0 and 6 ahead.
        // It yields a null name while the runner is not in lane from or no such barrier is ahead.
        Func<Game, (string name, float along, float across)> beside = g => g.Ahead.FirstOrDefault(o => Game.IsBarrier(o.name) && o.name != "Barrier_SlideUnder" && g.Lane == from
            && Math.Abs(Math.Abs(o.across) - 5f) < 1f && Math.Abs(g.Lane + Math.Sign(o.across)) <= 1 && o.along > 0f && o.along < 6f);
        Assert.True(game.Drive(120, until: g => beside(g).name != null), game.Screen);
        while (beside(game).along > 1.3f) game.Do("wait 0.02");
        int lane = game.Lane;
        game.Do(beside(game).across < 0f ? "key left" : "key right");
        game.Do("wait 0.5");
        // The bump leaves the runner in its lane and alive.
        Assert.Equal(lane, game.Lane);
        Assert.False(game.Dead, game.Screen);
    }

    // Runs to the first barrier of that kind, and presses the key (if any) just before it.
    static bool PassBarrier(string barrier, string key)
    {
        using var game = Run(1);
        // Takes the along value of the first matching barrier in the runner's own lane (across
        // under 1) that is still ahead, or 99 when there is none.
        Func<Game, float> along = g => g.Ahead.Where(o => o.name == barrier && Math.Abs(o.across) < 1f && o.along > 0f).Select(o => o.along).DefaultIfEmpty(99f).First();
        Assert.True(game.Drive(120, n => n == barrier, g => along(g) < 6f), game.Screen);
        while (along(game) > 2.5f) game.Do("wait 0.02");
        if (key != null) game.Do(key);
        game.Do("wait 1");
        // True when the runner is still alive one second after the press.
        return !game.Dead;
    }

    [Fact]
    public void SlidingPassesUnderTheSlideUnderBarrierAndJumpingOverTheLowOne()
    {
        // Each call starts its own seed-1 run, so the five results do not affect one another.
        Assert.True(PassBarrier("Barrier_SlideUnder", "key down"));
        // Without a key, or with the wrong key, the runner dies on either barrier.
        Assert.False(PassBarrier("Barrier_SlideUnder", null));
        Assert.False(PassBarrier("Barrier_SlideUnder", "key up"));
        Assert.True(PassBarrier("Barrier_JumpOver", "key up"));
        Assert.False(PassBarrier("Barrier_JumpOver", null));
    }

    [Theory]
    [InlineData(20, "conquista_1sandalha")]
    [InlineData(21, "conquista_roupasNovas")]
    [InlineData(1000000, "conquista_casaLegal")]
    [InlineData(1000001, "conquista_milionario")]
    public void EndScreenTierFollowsTheTeamsTotalCoins(int teamScore, string tier)
    {
        // Seed 9 runs into a barrier at the first row, before any coin.
        using var game = Run(9, "TEAM_SCORE_FLAMENGO=" + teamScore);
        // Ten seconds is enough for seed 9 to die; with no coins taken, the total is the starting
        // team score.
        game.Do("wait 10");
        Assert.Equal(teamScore + ",00", game.Line("label totalCoinsLabel:"));
        // 20 is the top of the lowest tier and 21 starts the next; 1000000 is the top of
        // conquista_casaLegal, and 1000001 gives conquista_milionario.
        Assert.Equal(tier, game.Line("objects:"));
    }

    [Fact]
    public void PauseStopsTheRunAndTheCountdownResumesIt()
    {
        using var game = Run(5);
        game.Do("wait 3");
        game.Do("click layoutGame PauseGame_Callback");
        Assert.Contains("pauseLayoutBgTweener, pauseLayoutContainerTweener", game.Line("tweeners:"));
        // z is read after pausing, so the two-second wait must leave it unchanged.
        float z = game.Position[2];
        game.Do("wait 2");
        Assert.Equal(z, game.Position[2]);
        game.Do("click layoutGame ResumeGame_Callback");
        // Resuming starts a countdown at 3 while the runner stays held. It shows 2 after two
        // seconds and 1 after a third, and the run moves again within the next 1.5 seconds.
        Assert.Equal("3", game.Line("label countdownLabel:"));
        game.Do("wait 2");
        Assert.Equal("2", game.Line("label countdownLabel:"));
        game.Do("wait 1");
        Assert.Equal("1", game.Line("label countdownLabel:"));
        Assert.Equal(z, game.Position[2]);
        game.Do("wait 1.5");
        Assert.True(game.Position[2] > z, game.Screen);
        Assert.DoesNotContain("pauseLayout", game.Line("tweeners:"));

        // The quit dialog cancelled during play counts down and goes on; from the pause menu it stays paused.
        game.Do("click layoutGame ExitApplication_Callback");
        game.Do("click layoutGame CancelExitApplication_Callback");
        z = game.Position[2];
        game.Do("wait 4");
        // Cancelling the quit dialog during play lets the run move on within four seconds.
        Assert.True(game.Position[2] > z, game.Screen);
        game.Do("click layoutGame PauseGame_Callback");
        game.Do("click layoutGame ExitApplication_Callback");
        // From pause, the dialog shows its two tweeners; cancelling removes them while the run
        // stays paused.
        Assert.Contains("exitTweenScale, exitTweenBackground", game.Line("tweeners:"));
        game.Do("click layoutGame CancelExitApplication_Callback");
        Assert.DoesNotContain("exitTween", game.Line("tweeners:"));
        z = game.Position[2];
        game.Do("wait 4");
        Assert.Equal(z, game.Position[2]);
        game.Do("click layoutGame ExitGame_Callback");
        Assert.Equal("Home", game.Line("layout:"));
        game.Do("click layoutHome StartGame_Callback");
        // ExitGame, without the _Callback suffix, is clicked during a run, after which Quit
        // reports true.
        game.Do("click layoutGame ExitGame");
        Assert.True(game.Quit());
    }

    [Fact]
    public void InGameSoundAndQualityTogglesAreKept()
    {
        string prefs;
        using (var game = Run(5))
        {
            game.Do("click layoutGame ToggleSound_Callback");
            game.Do("click layoutGame ToggleQuality_Callback");
            // The sound toggle's off sprite is the last one listed, the quality toggle's off
            // sprite also shows, and quality drops to level 0.
            Assert.Equal("audioOffToggle", game.Line("sprites:").Split(", ").Last());
            Assert.Contains("graphicOffToggle", game.Line("sprites:"));
            Assert.StartsWith("level 0", game.Line("quality:"));
            // Removing "not muted" first means only a line ending in a plain "muted" passes:
            // "gameSoundtrack, not muted" becomes "gameSoundtrack, " and fails.
            Assert.EndsWith("muted", game.Line("music:").Replace("not muted", ""));
            prefs = game.Prefs;
        }
        // A new game on the saved prefs file starts at quality level 0 with VertexLit cameras and
        // the menu music muted, and its in-game toggles show both off sprites.
        using var again = new Game(prefs: prefs);
        Assert.StartsWith("level 0, cameras VertexLit", again.Line("quality:"));
        Assert.Equal("menuSoundtrack, muted", again.Line("music:"));
        again.Do("click layoutHome StartGame_Callback");
        Assert.Contains("graphicOffToggle, audioOffToggle", again.Line("sprites:"));
    }

    [Theory]
    [InlineData("LowFpsChangeFps_Callback", "level 0")]
    [InlineData("LowFpsDontChange_Callback", "level 1")]
    public void LowFrameRateWarnsOnceAndTheChoiceSetsTheQuality(string choice, string quality)
    {
        using var game = Run(5);
        // This two-number wait raises the low frame rate alert, which sets the time scale to 0
        // until a choice is made.
        game.Do("wait 10 10");
        Assert.Contains("alertTweenScale, alertTweenBackground", game.Line("tweeners:"));
        Assert.EndsWith("time scale 0", game.Line("quality:"));
        game.Do("click layoutGame " + choice);
        // Changing drops quality to level 0, while keeping it leaves level 1.
        Assert.StartsWith(quality, game.Line("quality:"));
        game.Do("wait 4");
        // Four seconds after the choice, the time scale is back at 1.
        Assert.EndsWith("time scale 1", game.Line("quality:"));
        game.Do("wait 2 10");
        // A second two-number wait raises no alert, so the warning shows only once.
        Assert.DoesNotContain("alertTween", game.Line("tweeners:"));
    }
}
