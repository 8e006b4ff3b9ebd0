/*
 * Settings screen that slides its background and settings panel in by playing two tweeners forward
 * and out by playing them in reverse, and sends its back button to GameController's home screen.
 */
using UnityEngine;

/// <summary>
/// Settings screen, opened from home.
/// </summary>
public class InterfaceLayoutSettings : MonoBehaviour, InterfaceLayoutScreen
{
    public  UITweener   backgroundTweener;
    public  UITweener   settingsContainerTweener;

    public void AnimateIntro ()
    {
        backgroundTweener.enabled           = true;
        settingsContainerTweener.enabled    = true;

        backgroundTweener.PlayForward ();
        settingsContainerTweener.PlayForward ();
    }

    public void AnimateExit ()
    {
        backgroundTweener.PlayReverse ();
        settingsContainerTweener.PlayReverse ();
    }

    public void Tick ()
    {
    }

    public void Back_Callback ()
    {
        Singleton<GameController>.Instance.ShowHomeScreen ();
    }
}
