/*
 * Picking a team saves it and dresses the runner in its shirt through
 * CharacterTeamController.SetCurrentTeam, then returns to the home screen; the tweeners are
 * enabled and played forward on entry and reversed on exit.
 */
using UnityEngine;

/// <summary>
/// First-run screen: the player picks the team whose shirt the runner wears.
/// </summary>
public class InterfaceLayoutPickTeam : MonoBehaviour, InterfaceLayoutScreen
{
    public  UITweener   backgroundTweener;
    public  UITweener   pickTeamContainerTweener;

    public void AnimateIntro ()
    {
        backgroundTweener.enabled           = true;
        pickTeamContainerTweener.enabled    = true;

        backgroundTweener.PlayForward ();
        pickTeamContainerTweener.PlayForward ();
    }

    public void AnimateExit ()
    {
        backgroundTweener.PlayReverse ();
        pickTeamContainerTweener.PlayReverse ();
    }

    public void Tick ()
    {
    }

    /// <summary>
    /// From the example's click command the team arrives as its enum name, as "Flamengo".
    /// </summary>
    public void PickTeam_Callback (Team team)
    {
        Singleton<CharacterTeamController>.Instance.SetCurrentTeam (team);
        Singleton<GameController>.Instance.ShowHomeScreen ();
    }
}
