/*
 * Talks to a ranking web service through Unity's WWW class: it registers a user, posts per-team
 * scores and downloads the leaderboards into the ranking layout. A registered user is an id and a
 * nick stored in PlayerPrefs. Registration signs its request with an MD5 of the key alone; the
 * other requests sign with an MD5 of the key, id and nick, sent as the auth query parameter. Each
 * request starts in a public method and finishes in a coroutine that waits on the WWW object, so
 * this singleton's GameObject must be active. Network errors show the home layout's internet
 * warning, and responses are parsed with LINQ to XML.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

public class RankingController : Singleton<RankingController> {

    private string IK = "YOUR_API_KEY";
    public string static_host_url = "http://ranking-server.example/";
    private string dynamic_host_url = string.Empty;

    private RankingController() {
    }

    /// <summary>
    /// These are PlayerPrefs keys. Whether USER_ID is present is the only thing that decides
    /// whether the player counts as logged in.
    /// </summary>
    public static string USER_ID = "USER_ID";
    public static string USER_NICK = "USER_NICK";

    public void Init() {
        
    }

    public bool HasLogin() {
        return PlayerPrefs.HasKey(USER_ID);
    }

    public int GetId() {
        // Returns -1 when no id has been stored.
        return PlayerPrefs.GetInt(USER_ID, -1);
    }

    public string GetNick() {
        return PlayerPrefs.GetString(USER_NICK, string.Empty);
    }

    public void UpdateRankingList() {
        if (!HasLogin())
            return;

        // The auth value is the MD5 of the key concatenated with the id and nick as text, for
        // example key + "42" + "NICK".
        string ik = AntiCheatCS.Md5Utility.Md5Sum(IK + GetId() + GetNick());
        // Paths are appended directly to static_host_url, so it must end with a slash.
        string url = string.Format(static_host_url + "app?auth={0}&id={1}", ik, GetId());

        WWW www = new WWW(url);
        // The loading indicator is shown before the coroutine starts. It is hidden as soon as the
        // response arrives, whether or not the request succeeded.
        Singleton<InterfaceController>.Instance.layoutRanking.ShowRankingLoading();
        StartCoroutine(UpdateRankingList_Coroutine(www));
    }

    /// <summary>
    /// Rebuilds an element recursively using only local names. It drops namespace declaration
    /// attributes and keeps the other attributes and any non-element nodes.
    /// </summary>
    public static XElement RemoveAllNamespaces(XElement e)
    {
        return new XElement(e.Name.LocalName,
            (from n in e.Nodes()
                select ((n is XElement) ? RemoveAllNamespaces(n as XElement) : n)),
            (e.HasAttributes) ? 
                (from a in e.Attributes()
                    where (!a.IsNamespaceDeclaration)
                    select new XAttribute(a.Name.LocalName, a.Value) )
         : null);
    }

    public IEnumerator UpdateRankingList_Coroutine(WWW www) {
        // Yielding the WWW object suspends the coroutine until the download finishes.
        yield return www;
        Singleton<InterfaceController>.Instance.layoutRanking.HideRankingLoading();

        Debug.Log(www.text);

        if (!String.IsNullOrEmpty(www.error)) {
            Singleton<InterfaceController>.Instance.layoutHome.ShowInternetWarning();
            yield break;
        }

        // Every "xsi:" substring is removed from the raw text before parsing, so those prefixed
        // names reach the parser without their prefix.
        XDocument rootDoc = XDocument.Parse(www.text.Replace("xsi:", string.Empty));

        InterfaceLayoutRanking rankingLayout = Singleton<InterfaceController>.Instance.layoutRanking;
        XElement resultsElement = rootDoc.Element("result").Element("times");
        XElement usersTopScoreElement = rootDoc.Element("result").Element("users_top_score");

        int i = 0;
        // Each child of result/users_top_score is one user, with a nick element and an optional
        // score element.
        foreach(XElement node in usersTopScoreElement.Elements()) {
            // The check runs before the increment, so indices 0 through 10 are filled: at most
            // eleven rows.
            if (i > 10)
                break;
            
            string nick = string.Empty;
            XElement nickNode = node.Element("nick");
            nick = nickNode.Value.ToUpper();

            // A missing score element is shown as "0".
            string score = "0";
            XElement scoreNode = node.Element("score");
            if (scoreNode != null) {
                score = scoreNode.Value;
            }

            rankingLayout.SetTopUserScore(i, nick, score);
            i++;
        }


        XElement usersTopDistanceElement = rootDoc.Element("result").Element("users_top_distance");
        i = 0;
        // Same limit of eleven rows. The value comes from the distancia child and defaults to "0".
        foreach(XElement node in usersTopDistanceElement.Elements()) {
            if (i > 10)
                break;

            string nick = string.Empty;
            XElement nickNode = node.Element("nick");
            nick = nickNode.Value.ToUpper();
            
            string distancia = "0";
            XElement distanciaNode = node.Element("distancia");
            if (distanciaNode != null) {
                distancia = distanciaNode.Value;
            }
            
            rankingLayout.SetTopUserDistance(i, nick, distancia);
            i++;
        }

        XElement teamTopNode = rootDoc.Element("result").Element("times_top");
        i = 0;
        // Team rows have no cap. Each row's id is parsed as an integer and passed along with its
        // position i; a non-numeric id throws, which ends the coroutine.
        foreach(XElement node in teamTopNode.Elements()) {
            int id = -1;
            XElement idNode = node.Element("id");
            id = int.Parse(idNode.Value);
            
            string score = "0";
            XElement scoreNode = node.Element("score");
            if (scoreNode != null) {
                score = scoreNode.Value;
            }
            
            rankingLayout.SetTopTeam(id, i, score);
            i++;
        }


        // The first child of result/posicao/entry is used as the score position and the second as
        // the distance position; any further children are ignored.
        XElement currentPlayerPositionNode = rootDoc.Element("result").Element("posicao").Element("entry");
        i = 0;
        foreach(XElement node in currentPlayerPositionNode.Elements()) {
            if (i == 0) {
                rankingLayout.SetUserCurrentScorePosition(node.Value, string.Empty);
            } else if (i == 1) {
                rankingLayout.SetUserCurrentDistancePosition(node.Value, string.Empty);
            }
            i++;
        }
    }


    // Cria usuario

    public void CreateUser(string nick) {
        WWWForm form = new WWWForm();
        form.AddField("nick", nick);

        // There is no id or nick yet at registration, so the hash covers the key alone.
        string ik = AntiCheatCS.Md5Utility.Md5Sum(IK);
        string url = string.Format(static_host_url + "admin/user/create?auth={0}", ik);
        
        // Passing a form makes WWW send a POST.
        WWW www = new WWW(url, form);
        StartCoroutine(CreateUser_Coroutine(www));
    }

    IEnumerator CreateUser_Coroutine(WWW www) {
        yield return www;

        Debug.Log(www.text);

        if (!String.IsNullOrEmpty(www.error)) {
            Singleton<InterfaceController>.Instance.layoutHome.ShowInternetWarning();
            yield break;
        }

        XDocument xmlDoc = XDocument.Parse(www.text);

        XElement resultNode = xmlDoc.Element("result").Element("status");
        XElement messageNode = xmlDoc.Element("result").Element("message");
        // status must be the text true or false, because Boolean.Parse throws on anything else.
        bool isValid = Boolean.Parse(resultNode.Value);

        if (isValid) {
            XElement idNode = xmlDoc.Element("result").Element("object").Element("id");
            XElement nickNode = xmlDoc.Element("result").Element("object").Element("nick");
            
            int userId = Int32.Parse(idNode.Value);
            string userNick = nickNode.Value;
            
            // Storing the id is what makes HasLogin return true from here on.
            PlayerPrefs.SetInt(USER_ID, userId);
            PlayerPrefs.SetString(USER_NICK, userNick);

            // Right after login, local team scores are uploaded and the ranking is refreshed. The
            // success response reaches the layout three seconds later.
            StartCoroutine(ConsolidaScoresLocal());
            UpdateRankingList();

            yield return new WaitForSeconds(3);
            Singleton<InterfaceController>.Instance.layoutRanking.CreateUser_Response(isValid, "ok");
        } else {
            // On rejection, the server's message is passed on to the layout as is.
            string response = messageNode.Value;
            Singleton<InterfaceController>.Instance.layoutRanking.CreateUser_Response(isValid, response);
        }
    }

    /// <summary>
    /// Builds the same fields PostScore sends: score, distancia, usuario set to GetId(), and time
    /// set to the numeric id from GetTeamId.
    /// </summary>
    WWWForm RetornaFormTime(int score, int distance, Team team) {
        WWWForm form = new WWWForm();
        form.AddField("score", score);
        form.AddField("distancia", distance);
        form.AddField("usuario", this.GetId());
        form.AddField("time", this.GetTeamId(team));
        return form;
    }

    /// <summary>
    /// Uploads each team that has a positive locally stored score, one POST at a time in a fixed
    /// team order; each post waits for the previous one to finish. Every post uses the same
    /// current-team distance, and no response is checked. This method does not check HasLogin
    /// itself; CreateUser starts it only after storing the id.
    /// </summary>
    public IEnumerator ConsolidaScoresLocal() {
        int currentDistance = Singleton<CharacterTeamController>.Instance.GetCurrentTeamDistance();

        int teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.ABC);
        string ik = AntiCheatCS.Md5Utility.Md5Sum(IK + GetId() + GetNick());
        string url = string.Format(static_host_url + "app/game/create?auth={0}&id={1}", ik, GetId());

        WWWForm form = null;
        WWW www = null;
        
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.ABC);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Amarelo);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Amarelo);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.America);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.America);
            www = new WWW(url, form);
            yield return www;
        }

        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Asa_de_Arapiraca);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Asa_de_Arapiraca);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Azul);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Azul);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Branco);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Branco);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Chapecoense);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Chapecoense);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Corinthians);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Corinthians);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Coritiba);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Coritiba);
            www = new WWW(url, form);
            yield return www;
        }

        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.CRB);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.CRB);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Figueirense);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Figueirense);
            www = new WWW(url, form);
            yield return www;
        }

        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Flamengo);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Flamengo);
            www = new WWW(url, form);
            yield return www;
        }

        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Parana);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Parana);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Paranaense);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Paranaense);
            www = new WWW(url, form);
            yield return www;
        }

        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.SportRecife);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.SportRecife);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Verde);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Verde);
            www = new WWW(url, form);
            yield return www;
        }
        
        teamScore = Singleton<CharacterTeamController>.Instance.GetTeamScore(Team.Vitoria);
        if (teamScore > 0) {
            form = RetornaFormTime(teamScore, currentDistance, Team.Vitoria);
            www = new WWW(url, form);
            yield return www;
        }
        
        yield return 0;
    }

    public void PostScore(int score, int distance, Team team) {
        // Does nothing for a player who has not registered.
        if (!HasLogin())
            return;


        WWWForm form = new WWWForm();

        form.AddField("score", score);
        form.AddField("distancia", distance);
        form.AddField("usuario", this.GetId());
        form.AddField("time", this.GetTeamId(team));

        string ik = AntiCheatCS.Md5Utility.Md5Sum(IK + GetId() + GetNick());
        string url = string.Format(static_host_url + "app/game/create?auth={0}&id={1}", ik, GetId());

        WWW www = new WWW(url, form);
        StartCoroutine(PostScore_Coroutine(www));
    }

    public IEnumerator PostScore_Coroutine(WWW www) {
        // The ranking is refreshed once the post completes, without looking at its error.
        yield return www;
        this.UpdateRankingList();
    }



    /// <summary>
    /// Translates the Team enum to the server's numeric ids 1 to 17. Any value without a case is
    /// sent as -1.
    /// </summary>
    int GetTeamId(Team team) {
        int teamToSend = -1;
        switch(team) {
            case Team.ABC:
                teamToSend = 1;
                break;

            case Team.Amarelo:
                teamToSend = 2;
                break;

            case Team.America:
                teamToSend = 3;
                break;

            case Team.Asa_de_Arapiraca:
                teamToSend = 4;
                break;

            case Team.Azul:
                teamToSend = 5;
                break;

            case Team.Branco:
                teamToSend = 6;
                break;

            case Team.Chapecoense:
                teamToSend = 7;
                break;

            case Team.Corinthians:
                teamToSend = 8;
                break;

            case Team.Coritiba:
                teamToSend = 9;
                break;

            case Team.CRB:
                teamToSend = 10;
                break;

            case Team.Figueirense:
                teamToSend = 11;
                break;

            case Team.Flamengo:
                teamToSend = 12;
                break;

            case Team.Parana:
                teamToSend = 13;
                break;

            case Team.Paranaense:
                teamToSend = 14;
                break;

            case Team.SportRecife:
                teamToSend = 15;
                break;

            case Team.Verde:
                teamToSend = 16;
                break;

            case Team.Vitoria:
                teamToSend = 17;
                break;
        }
        return teamToSend;
    }

}
