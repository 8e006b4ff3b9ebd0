/*
 * Runs the example through Game, each test in its own process with its own prefs file, and checks
 * screen lines after clicks, key presses and waits. Tests of what a later start keeps close the
 * first Game, then open a second one on the same prefs path, which Game leaves as it is.
 */
using Xunit;

// Issue 2: boot, picking a team, the menu screens, the character and the sound.
public class BootTests
{
    [Fact]
    public void FirstStartShowsPickTeamInNeutralShirtAtHighQuality()
    {
        using var game = new Game();
        Assert.Equal("PickTeam", game.Line("layout:"));
        Assert.EndsWith("shirt camisa_neutra", game.Line("runner:"));
        Assert.StartsWith("level 1, cameras Forward 1000 / Forward 130", game.Line("quality:"));
    }

    [Fact]
    public void LowQualityKeyGivesLowCameraSettings()
    {
        // The line goes into the new prefs file before start; against the first test, level 1 with
        // cameras at 1000 and 130 becomes level 0 at 450 and 90.
        using var game = new Game(prefLines: "GAME_QUALITY=LOW");
        Assert.StartsWith("level 0, cameras VertexLit 450 / VertexLit 90", game.Line("quality:"));
    }

    [Fact]
    public void PickedTeamIsKeptForTheNextStart()
    {
        string prefs;
        // Disposing the first Game kills its process before the second one opens the same file.
        using (var game = new Game())
        {
            game.Do("click layoutPickTeam PickTeam_Callback Flamengo");
            Assert.Equal("Home", game.Line("layout:"));
            Assert.EndsWith("shirt camisa_Flamengo", game.Line("runner:"));
            prefs = game.Prefs;
        }
        using var again = new Game(prefs: prefs);
        Assert.Equal("Home", again.Line("layout:"));
        Assert.EndsWith("shirt camisa_Flamengo", again.Line("runner:"));
        Assert.Equal("menuSoundtrack, not muted", again.Line("music:"));
    }

    [Fact]
    public void SettingsAndUnlockScreensOpenFromHomeAndGoBack()
    {
        // A stored team, where the first test starts with empty prefs and sees PickTeam.
        using var game = new Game(prefLines: "CURRENT_TEAM=11");
        game.Do("click layoutHome Settings_Callback");
        Assert.Equal("Settings", game.Line("layout:"));
        Assert.Equal("backgroundTweener, settingsContainerTweener", game.Line("tweeners:"));
        game.Do("click layoutSettings Back_Callback");
        Assert.Equal("Home", game.Line("layout:"));
        game.Do("click layoutHome Unlock_Callback");
        Assert.Equal("backgroundTweener, unlockContainerTweener", game.Line("tweeners:"));
        game.Do("click layoutUnlock Back_Callback");
        Assert.Equal("Home", game.Line("layout:"));
        // A hidden layout can be shown again.
        game.Do("click InterfaceController HideCurrentLayout");
        game.Do("click InterfaceController ShowLayout Home");
        Assert.Equal("backgroundTweener, homeContainerTweener", game.Line("tweeners:"));
    }

    [Fact]
    public void ChosenCharacterIsKeptForTheNextStart()
    {
        string prefs;
        using (var game = new Game(prefLines: "CURRENT_TEAM=11"))
        {
            Assert.Contains("character Badu", game.Line("runner:"));
            game.Do("click layoutHome Unlock_Callback");
            game.Do("click layoutUnlock PickCharacter_Callback Barrico");
            prefs = game.Prefs;
        }
        using var again = new Game(prefs: prefs);
        Assert.Contains("character Barrico", again.Line("runner:"));
    }

    [Fact]
    public void SoundFollowsTheScreenAndMutingIsKept()
    {
        string prefs;
        using (var game = new Game(prefLines: "CURRENT_TEAM=11"))
        {
            game.Do("click layoutHome StartGame_Callback");
            Assert.Equal("gameSoundtrack, not muted", game.Line("music:"));
            game.Do("key up");
            // The wait gives the jump time to play its clip before the sounds line is read.
            game.Do("wait 0.2");
            Assert.Equal("puloClip", game.Line("sounds:"));
            game.Do("click layoutGame ToggleSound_Callback");
            game.Do("wait 1");
            game.Do("key up");
            game.Do("wait 0.2");
            // Checked on the whole screen, since Line throws when no line starts with the prefix.
            Assert.DoesNotContain("sounds:", game.Screen);
            Assert.Equal("gameSoundtrack, muted", game.Line("music:"));
            prefs = game.Prefs;
        }
        using var again = new Game(prefs: prefs);
        // The mute set during play still holds at the next start, on the menu music.
        Assert.Equal("menuSoundtrack, muted", again.Line("music:"));
    }
}
