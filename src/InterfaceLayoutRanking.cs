using UnityEngine;

/// <summary>
/// Online ranking: the create-user form until the player has an id, then the top players by score
/// and by distance, the top teams and the player's own places.
/// </summary>
public class InterfaceLayoutRanking : MonoBehaviour, InterfaceLayoutScreen
{
    public  UITweener   backgroundTweener;
    public  UITweener   rankingContainerTweener;

    public  UILabel     topScoreLabel;
    public  UILabel     topDistanceLabel;
    public  UILabel     topTeamsLabel;
    public  UILabel     userScorePositionLabel;
    public  UILabel     userDistancePositionLabel;

    public  GameObject  rankingLoading;
    public  GameObject  createUserPanel;
    public  UIInput     nickInput;
    public  UILabel     createUserMessageLabel;

    public void AnimateIntro ()
    {
        backgroundTweener.enabled       = true;
        rankingContainerTweener.enabled = true;

        backgroundTweener.PlayForward ();
        rankingContainerTweener.PlayForward ();

        if (Singleton<RankingController>.Instance.HasLogin ())
        {
            createUserPanel.SetActive (false);
            Singleton<RankingController>.Instance.UpdateRankingList ();
        }
        else
        {
            createUserMessageLabel.text = string.Empty;
            createUserPanel.SetActive (true);
        }
    }

    public void AnimateExit ()
    {
        backgroundTweener.PlayReverse ();
        rankingContainerTweener.PlayReverse ();
    }

    public void Tick ()
    {
    }

    public void ShowRankingLoading ()
    {
        rankingLoading.SetActive (true);
    }

    public void HideRankingLoading ()
    {
        rankingLoading.SetActive (false);
    }

    // Each list is one label, a line an entry; entry 0 starts the list again.
    public void SetTopUserScore (int position, string nick, string score)
    {
        SetListLine (topScoreLabel, position, nick + " " + score);
    }

    public void SetTopUserDistance (int position, string nick, string distance)
    {
        SetListLine (topDistanceLabel, position, nick + " " + distance + "m");
    }

    // The team ids are numbered from 1 in the order of Team, as RankingController.GetTeamId sends them.
    public void SetTopTeam (int teamId, int position, string score)
    {
        SetListLine (topTeamsLabel, position, ((Team) (teamId - 1)) + " " + score);
    }

    public void SetUserCurrentScorePosition (string position, string score)
    {
        userScorePositionLabel.text = (position + "º " + score).Trim ();
    }

    public void SetUserCurrentDistancePosition (string position, string distance)
    {
        userDistancePositionLabel.text = (position + "º " + distance).Trim ();
    }

    private void SetListLine (UILabel label, int position, string entry)
    {
        string line = (position + 1) + ". " + entry;
        label.text = position == 0 ? line : label.text + "\n" + line;
    }

    public void CreateUser_Response (bool isValid, string message)
    {
        // On success the lists are asked for again, now that the local scores have been posted.
        if (isValid)
        {
            createUserMessageLabel.text = string.Empty;
            createUserPanel.SetActive (false);
            Singleton<RankingController>.Instance.UpdateRankingList ();
        }
        else
        {
            createUserMessageLabel.text = message;
        }
    }

    //
    //      BUTTONS
    //

    public void CreateUser_Callback ()
    {
        Singleton<RankingController>.Instance.CreateUser (nickInput.value);
    }

    public void Back_Callback ()
    {
        Singleton<GameController>.Instance.ShowHomeScreen ();
    }
}
