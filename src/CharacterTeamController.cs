/*
 * Team and character are saved in PlayerPrefs as enum numbers, so while none is saved
 * GetCurrentTeam returns the first Team, ABC, and GetCurrentCharacter returns Badu. Scores and
 * distances are kept per team under the team's upper-case name, as TEAM_SCORE_SPORTRECIFE, while
 * the shirt texture uses the name as it stands, camisa_SportRecife. Setting the team also dresses
 * the runner, and Init does so only once a team has been saved.
 */
using UnityEngine;

/// <summary>
/// Keeps the chosen team and character, and each team's coin score and best distance, in
/// PlayerPrefs, and dresses the runner in the team's shirt.
/// </summary>
public class CharacterTeamController : Singleton<CharacterTeamController>
{
    protected CharacterTeamController(){}

    private const string CURRENT_TEAM       = "CURRENT_TEAM";
    private const string CURRENT_CHARACTER  = "CURRENT_CHARACTER";
    private const string TEAM_SCORE         = "TEAM_SCORE_";
    private const string TEAM_DISTANCE      = "TEAM_DISTANCE_";

    public void Init ()
    {
        if (PlayerHasSelectedTeam ())
            SetShirt ("camisa_" + GetCurrentTeam ());
    }

    public bool PlayerHasSelectedTeam ()
    {
        return PlayerPrefs.HasKey (CURRENT_TEAM);
    }

    public void SetCurrentCharacaterNeutralTeamShirt ()
    {
        SetShirt ("camisa_neutra");
    }

    public void SetCurrentTeam (Team team)
    {
        // The number is what is saved, so reordering Team changes which team a saved number means.
        PlayerPrefs.SetInt (CURRENT_TEAM, (int) team);
        SetShirt ("camisa_" + team);
    }

    public Team GetCurrentTeam ()
    {
        return (Team) PlayerPrefs.GetInt (CURRENT_TEAM);
    }

    public Character GetCurrentCharacter ()
    {
        return (Character) PlayerPrefs.GetInt (CURRENT_CHARACTER, (int) Character.Badu);
    }

    public void SetCurrentCharacter (Character character)
    {
        PlayerPrefs.SetInt (CURRENT_CHARACTER, (int) character);
    }

    public int GetTeamScore (Team team)
    {
        return PlayerPrefs.GetInt (TEAM_SCORE + team.ToString ().ToUpper ());
    }

    public int GetCurrentTeamScore ()
    {
        return GetTeamScore (GetCurrentTeam ());
    }

    public void AddCurrentTeamScore (int coins)
    {
        // Adds to the saved total: 120 saved plus 15 coins stores 135.
        PlayerPrefs.SetInt (TEAM_SCORE + GetCurrentTeam ().ToString ().ToUpper (), GetCurrentTeamScore () + coins);
    }

    public int GetCurrentTeamDistance ()
    {
        return PlayerPrefs.GetInt (TEAM_DISTANCE + GetCurrentTeam ().ToString ().ToUpper ());
    }

    public void SetCurrentTeamDistance (int distance)
    {
        // The distance is overwritten, with no check that it is larger.
        PlayerPrefs.SetInt (TEAM_DISTANCE + GetCurrentTeam ().ToString ().ToUpper (), distance);
    }

    // The shirt textures are assets named camisa_neutra and camisa_<Team>.
    private void SetShirt (string textureName)
    {
        Renderer playerRenderer = Singleton<GameController>.Instance.ReturnPlayerGameObject ().GetComponent<Renderer> ();
        playerRenderer.material.mainTexture = Resources.Load (textureName) as Texture;
    }
}
