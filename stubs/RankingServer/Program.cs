// Stand-in for the game's ranking server, written from what RankingController sends and parses: an HTTP
// server on 127.0.0.1 at the port given on its command line, its players and games kept in memory.
//   POST admin/user/create   nick                             creates a player
//   POST app/game/create     score, distancia, usuario, time  stores a game
//   GET  app?id=N                                             the rankings, and player N's places
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;

record Game(int Score, int Distance, int User, int Team);

static class RankingServer
{
    static readonly List<(int Id, string Nick)> users = new List<(int, string)>();
    static readonly List<Game> games = new List<Game>();

    static void Main(string[] args)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
        listener.Start();
        Console.WriteLine("ranking server on http://127.0.0.1:" + args[0] + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            XElement reply = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath.Trim('/'), context.Request.QueryString, HttpUtility.ParseQueryString(body));
            context.Response.StatusCode = reply == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(reply == null ? "not found" : reply.ToString(SaveOptions.DisableFormatting));
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static XElement Answer(string method, string path, System.Collections.Specialized.NameValueCollection query, System.Collections.Specialized.NameValueCollection form)
    {
        if (method == "POST" && path == "admin/user/create") return CreateUser((form["nick"] ?? string.Empty).Trim());
        if (method == "POST" && path == "app/game/create") return CreateGame(form);
        if (method == "GET" && path == "app") return Rankings(int.TryParse(query["id"], out int id) ? id : -1);
        return null;
    }

    static XElement CreateUser(string nick)
    {
        if (nick.Length == 0) return Status(false, "Digite um apelido.");
        if (users.Any(u => string.Equals(u.Nick, nick, StringComparison.OrdinalIgnoreCase))) return Status(false, "O apelido " + nick + " já está em uso.");
        int id = users.Count + 1;
        users.Add((id, nick));
        XElement result = Status(true, null);
        result.Add(new XElement("object", new XElement("id", id), new XElement("nick", nick)));
        return result;
    }

    static XElement CreateGame(System.Collections.Specialized.NameValueCollection form)
    {
        if (!int.TryParse(form["score"], out int score) || !int.TryParse(form["distancia"], out int distance)
            || !int.TryParse(form["usuario"], out int user) || !int.TryParse(form["time"], out int team) || users.All(u => u.Id != user))
            return Status(false, "Jogo inválido.");
        games.Add(new Game(score, distance, user, team));
        return Status(true, null);
    }

    static XElement Status(bool ok, string message)
    {
        return new XElement("result", new XElement("status", ok ? "true" : "false"), new XElement("message", message));
    }

    // Each player's summed score and best distance; the teams' summed scores.
    static XElement Rankings(int id)
    {
        var players = users.Select(u => (u.Id, u.Nick, Score: games.Where(g => g.User == u.Id).Sum(g => g.Score),
            Distance: games.Where(g => g.User == u.Id).Select(g => g.Distance).DefaultIfEmpty(0).Max())).ToList();
        var byScore = players.OrderByDescending(p => p.Score).ThenBy(p => p.Id).ToList();
        var byDistance = players.OrderByDescending(p => p.Distance).ThenBy(p => p.Id).ToList();
        var teams = games.GroupBy(g => g.Team).Select(t => (Team: t.Key, Score: t.Sum(g => g.Score))).OrderByDescending(t => t.Score).ThenBy(t => t.Team);
        return new XElement("result",
            new XElement("users_top_score", byScore.Take(10).Select(p => new XElement("entry", new XElement("nick", p.Nick), new XElement("score", p.Score)))),
            new XElement("users_top_distance", byDistance.Take(10).Select(p => new XElement("entry", new XElement("nick", p.Nick), new XElement("distancia", p.Distance)))),
            new XElement("times_top", teams.Select(t => new XElement("entry", new XElement("id", t.Team), new XElement("score", t.Score)))),
            new XElement("posicao", new XElement("entry",
                new XElement("score", byScore.FindIndex(p => p.Id == id) + 1),
                new XElement("distancia", byDistance.FindIndex(p => p.Id == id) + 1))));
    }
}
