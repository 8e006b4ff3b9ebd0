/*
 * Tests the ranking screen against a local Server whose Url is passed to each Game. It covers
 * creating a player by nick, the server's error messages, the warning shown when no server
 * answers, and how runs of logged-in players feed the score, distance and team lists. CreatePlayer
 * opens the ranking from Home and submits a nick, and PlayRun plays until the runner dies; the
 * tests chain the two so the server holds each player's posted runs.
 */
using Xunit;

// Issue 5: the ranking, against the server stand-in.
public class RankingTests
{
    /// <summary>
    /// Submits the nick from the ranking screen, then waits four seconds. The game is returned
    /// whether or not the nick was accepted, so after a rejected nick the creation panel stays open
    /// for the caller to check.
    /// </summary>
    static Game CreatePlayer(Server server, string nick, int seed = 1, params string[] prefLines)
    {
        var game = new Game(seed, server.Url, prefLines: prefLines);
        game.Do("click layoutHome Ranking_Callback");
        game.Do("type nickInput " + nick);
        game.Do("click layoutRanking CreateUser_Callback");
        game.Do("wait 4");
        return game;
    }

    [Fact]
    public void CreatedPlayerSeesTheRankingsWithItsLocalScoresAndStaysLoggedIn()
    {
        using var server = new Server();
        string prefs;
        using (var game = CreatePlayer(server, "JOAO", 1, "CURRENT_TEAM=11", "TEAM_SCORE_FLAMENGO=120", "TEAM_SCORE_ABC=30", "TEAM_SCORE_AMARELO=20", "TEAM_DISTANCE_FLAMENGO=300"))
        {
            Assert.DoesNotContain("createUserPanel", game.Line("objects:"));
            // The player's score is the sum of the local team scores, 120 + 30 + 20 = 170, while
            // the distance line takes the 300 of TEAM_DISTANCE_FLAMENGO.
            Assert.Equal("1. JOAO 170", game.Line("label topScoreLabel:"));
            Assert.Equal("1. JOAO 300m", game.Line("label topDistanceLabel:"));
            // Teams are listed by score, highest first.
            Assert.Equal("1. Flamengo 120 | 2. ABC 30 | 3. Amarelo 20", game.Line("label topTeamsLabel:"));
            // Prefs is kept so a second game can start from the same saved preferences.
            prefs = game.Prefs;
        }
        // A new Game on the same prefs and server is still logged in: the ranking opens without
        // the creation panel and with the same score.
        using var again = new Game(prefs: prefs, ranking: server.Url);
        again.Do("click layoutHome Ranking_Callback");
        again.Do("wait 0.1");
        Assert.DoesNotContain("createUserPanel", again.Line("objects:"));
        Assert.Equal("1. JOAO 170", again.Line("label topScoreLabel:"));
    }

    [Fact]
    public void EmptyOrTakenNickShowsTheServersMessageAndNoServerTheInternetWarning()
    {
        using var server = new Server();
        // Registers JOAO first so that a later nick can collide with it.
        CreatePlayer(server, "JOAO").Dispose();
        using (var game = CreatePlayer(server, ""))
        {
            Assert.Equal("Digite um apelido.", game.Line("label createUserMessageLabel:"));
            Assert.Contains("createUserPanel", game.Line("objects:"));
            // The lowercase nick is refused because JOAO exists, so the server compares nicks
            // without regard to case.
            game.Do("type nickInput joao");
            game.Do("click layoutRanking CreateUser_Callback");
            game.Do("wait 0.1");
            Assert.Equal("O apelido joao já está em uso.", game.Line("label createUserMessageLabel:"));
            Assert.Contains("createUserPanel", game.Line("objects:"));
        }
        // The server has stopped: its port no longer answers.
        server.Dispose();
        // Pointed at the disposed server's Url, the creation request fails, and the game goes back
        // to Home with the internet warning tweener.
        using var noServer = new Game(ranking: server.Url);
        noServer.Do("click layoutHome Ranking_Callback");
        noServer.Do("type nickInput MARIA");
        noServer.Do("click layoutRanking CreateUser_Callback");
        noServer.Do("wait 0.1");
        Assert.Equal("Home", noServer.Line("layout:"));
        Assert.Contains("internetWarningTweener", noServer.Line("tweeners:"));
        // Closing the warning removes its tweener.
        noServer.Do("click layoutHome CloseInternetWarning_Callback");
        Assert.DoesNotContain("internetWarningTweener", noServer.Line("tweeners:"));
    }

    // Runs until the runner dies; the run is posted at the end when logged in.
    static void PlayRun(Game game)
    {
        // Leaves the ranking screen that CreatePlayer ends on, so callers must have created a
        // player first. Forty seconds is enough for the seeds used here to die.
        game.Do("click layoutRanking Back_Callback");
        game.Do("click layoutHome StartGame_Callback");
        game.Do("wait 40");
        Assert.True(game.Dead);
    }

    [Fact]
    public void RunsOfTwoPlayersAreRankedByScoreDistanceAndTeam()
    {
        using var server = new Server();
        using var ana = CreatePlayer(server, "ANA", 14, "CURRENT_TEAM=11");
        PlayRun(ana);
        using var beto = CreatePlayer(server, "BETO", 2, "CURRENT_TEAM=0");
        PlayRun(beto);
        beto.Do("click layoutEndGame ExitGame_Callback");
        beto.Do("click layoutHome Ranking_Callback");
        beto.Do("wait 0.1");
        // ANA's 6 and 9m are the coins and distance of the seed-14 run in RunTests; BETO's seed-2
        // run gives 12 and 16m. ABC is BETO's team (CURRENT_TEAM=0) and Flamengo is ANA's
        // (CURRENT_TEAM=11).
        Assert.Equal("1. BETO 12 | 2. ANA 6", beto.Line("label topScoreLabel:"));
        Assert.Equal("1. BETO 16m | 2. ANA 9m", beto.Line("label topDistanceLabel:"));
        Assert.Equal("1. ABC 12 | 2. Flamengo 6", beto.Line("label topTeamsLabel:"));
        Assert.Equal("1º", beto.Line("label userScorePositionLabel:"));
        ana.Do("click layoutEndGame ExitGame_Callback");
        ana.Do("click layoutHome Ranking_Callback");
        ana.Do("wait 0.1");
        // ANA is second on both the score and distance lists, behind BETO.
        Assert.Equal("2º", ana.Line("label userScorePositionLabel:"));
        Assert.Equal("2º", ana.Line("label userDistancePositionLabel:"));
    }

    [Fact]
    public void RunIsPostedOnlyWhenLoggedIn()
    {
        using var server = new Server();
        // A guest plays the same seed-14 run without creating a player first.
        using (var guest = new Game(14, server.Url, prefLines: "CURRENT_TEAM=11"))
        {
            guest.Do("click layoutHome StartGame_Callback");
            guest.Do("wait 40");
            Assert.True(guest.Dead);
        }
        using var ana = CreatePlayer(server, "ANA", 14, "CURRENT_TEAM=11");
        // Only the player, with no game yet: the guest's run was not posted.
        Assert.Equal("1. ANA 0", ana.Line("label topScoreLabel:"));
        // The team list is empty because no run reached the server.
        Assert.Equal("", ana.Line("label topTeamsLabel:"));
    }
}
