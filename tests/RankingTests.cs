using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Xunit;

// Issue 5: the ranking, against the server stand-in.
public class RankingTests
{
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
        using (var game = CreatePlayer(server, "JOAO", 1, "CURRENT_TEAM=11", "TEAM_SCORE_FLAMENGO=120", "TEAM_SCORE_ABC=30", "TEAM_DISTANCE_FLAMENGO=300"))
        {
            Assert.DoesNotContain("createUserPanel", game.Line("objects:"));
            Assert.Equal("1. JOAO 150", game.Line("label topScoreLabel:"));
            Assert.Equal("1. JOAO 300m", game.Line("label topDistanceLabel:"));
            Assert.Equal("1. Flamengo 120 | 2. ABC 30", game.Line("label topTeamsLabel:"));
            prefs = game.Prefs;
        }
        using var again = new Game(prefs: prefs, ranking: server.Url);
        again.Do("click layoutHome Ranking_Callback");
        again.Do("wait 0.1");
        Assert.DoesNotContain("createUserPanel", again.Line("objects:"));
        Assert.Equal("1. JOAO 150", again.Line("label topScoreLabel:"));
    }

    [Fact]
    public void EmptyOrTakenNickShowsTheServersMessageAndNoServerTheInternetWarning()
    {
        using var server = new Server();
        CreatePlayer(server, "JOAO").Dispose();
        using (var game = CreatePlayer(server, ""))
        {
            Assert.Equal("Digite um apelido.", game.Line("label createUserMessageLabel:"));
            Assert.Contains("createUserPanel", game.Line("objects:"));
            game.Do("type nickInput joao");
            game.Do("click layoutRanking CreateUser_Callback");
            game.Do("wait 0.1");
            Assert.Equal("O apelido joao já está em uso.", game.Line("label createUserMessageLabel:"));
            Assert.Contains("createUserPanel", game.Line("objects:"));
        }
        using var offline = CreatePlayer(server, "MARIA");
        server.Dispose();
        using var noServer = new Game(ranking: "http://127.0.0.1:9/");
        noServer.Do("click layoutHome Ranking_Callback");
        noServer.Do("type nickInput MARIA");
        noServer.Do("click layoutRanking CreateUser_Callback");
        noServer.Do("wait 0.1");
        Assert.Equal("Home", noServer.Line("layout:"));
        Assert.Contains("internetWarningTweener", noServer.Line("tweeners:"));
        noServer.Do("click layoutHome CloseInternetWarning_Callback");
        Assert.DoesNotContain("internetWarningTweener", noServer.Line("tweeners:"));
    }

    // Runs until the runner dies; the run is posted at the end when logged in.
    static void PlayRun(Game game)
    {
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
        Assert.Equal("1. BETO 12 | 2. ANA 6", beto.Line("label topScoreLabel:"));
        Assert.Equal("1. BETO 16m | 2. ANA 9m", beto.Line("label topDistanceLabel:"));
        Assert.Equal("1. ABC 12 | 2. Flamengo 6", beto.Line("label topTeamsLabel:"));
        Assert.Equal("1º", beto.Line("label userScorePositionLabel:"));
        ana.Do("click layoutEndGame ExitGame_Callback");
        ana.Do("click layoutHome Ranking_Callback");
        ana.Do("wait 0.1");
        Assert.Equal("2º", ana.Line("label userScorePositionLabel:"));
        Assert.Equal("2º", ana.Line("label userDistancePositionLabel:"));
    }

    [Fact]
    public void RunIsPostedOnlyWhenLoggedIn()
    {
        using var server = new Server();
        using (var guest = new Game(14, server.Url, prefLines: "CURRENT_TEAM=11"))
        {
            guest.Do("click layoutHome StartGame_Callback");
            guest.Do("wait 40");
            Assert.True(guest.Dead);
        }
        using var ana = CreatePlayer(server, "ANA", 14, "CURRENT_TEAM=11");
        // Only the player, with no game yet: the guest's run was not posted.
        Assert.Equal("1. ANA 0", ana.Line("label topScoreLabel:"));
        Assert.Equal("", ana.Line("label topTeamsLabel:"));
    }

    static XElement Call(Server server, string path, params (string, string)[] form)
    {
        using var http = new HttpClient();
        var response = form.Length == 0 ? http.GetStringAsync(server.Url + path).Result
            : http.PostAsync(server.Url + path, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)))).Result.Content.ReadAsStringAsync().Result;
        return XElement.Parse(response);
    }

    [Fact]
    public void ServerKeepsTheTenBestOfEachListAndEveryPlayersPlace()
    {
        using var server = new Server();
        for (int i = 1; i <= 11; i++)
        {
            Assert.Equal("true", Call(server, "admin/user/create", ("nick", "P" + i)).Element("status").Value);
            Call(server, "app/game/create", ("score", (i * 10).ToString()), ("distancia", (200 - i).ToString()), ("usuario", i.ToString()), ("time", (i % 2 + 1).ToString()));
        }
        Call(server, "app/game/create", ("score", "5"), ("distancia", "500"), ("usuario", "1"), ("time", "1"));
        XElement result = Call(server, "app?id=1");
        Assert.Equal(new[] { "P11", "P10", "P9" }, result.Element("users_top_score").Elements().Take(3).Select(e => e.Element("nick").Value));
        Assert.Equal(10, result.Element("users_top_score").Elements().Count());
        Assert.Equal("P1", result.Element("users_top_distance").Elements().First().Element("nick").Value);
        Assert.Equal(new[] { "2", "1" }, result.Element("times_top").Elements().Select(e => e.Element("id").Value));
        Assert.Equal(new[] { "11", "1" }, result.Element("posicao").Element("entry").Elements().Select(e => e.Value));
        Assert.Equal("false", Call(server, "admin/user/create", ("nick", "p1")).Element("status").Value);
    }
}
