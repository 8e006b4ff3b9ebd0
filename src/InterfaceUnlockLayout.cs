/*
 * Character screen that slides in and out by playing its background and panel tweeners forward or
 * in reverse; picking a character hands it to CharacterTeamController without closing the screen,
 * and back returns home through GameController.
 */
using UnityEngine;

/// <summary>
/// Character screen, opened from home: the player chooses the runner.
/// </summary>
public class InterfaceUnlockLayout : MonoBehaviour, InterfaceLayoutScreen
{
    public  UITweener   backgroundTweener;
    public  UITweener   unlockContainerTweener;

    public void AnimateIntro ()
    {
        backgroundTweener.enabled       = true;
        unlockContainerTweener.enabled  = true;

        backgroundTweener.PlayForward ();
        unlockContainerTweener.PlayForward ();
    }

    public void AnimateExit ()
    {
        backgroundTweener.PlayReverse ();
        unlockContainerTweener.PlayReverse ();
    }

    public void Tick ()
    {
    }

    public void PickCharacter_Callback (Character character)
    {
        Singleton<CharacterTeamController>.Instance.SetCurrentCharacter (character);
    }

    public void Back_Callback ()
    {
        Singleton<GameController>.Instance.ShowHomeScreen ();
    }
}
