/*
 * The screen's tweeners play forward on entry, after the intro enables them, and in reverse on
 * exit. The buttons switch InterfaceController's layout, and starting a run switches to the Game
 * layout before GameController.StartGame is called. ShowInternetWarning first goes back to the
 * home screen and then plays the warning in; closing it plays the warning back out.
 */
using UnityEngine;

/// <summary>
/// Home screen: starts a run and opens the settings, unlock and ranking screens.
/// </summary>
public class InterfaceLayoutHome : MonoBehaviour, InterfaceLayoutScreen
{
    public  UITweener   backgroundTweener;
    public  UITweener   homeContainerTweener;
    public  UITweener   internetWarningTweener;

    public void AnimateIntro ()
    {
        backgroundTweener.enabled       = true;
        homeContainerTweener.enabled    = true;

        backgroundTweener.PlayForward ();
        homeContainerTweener.PlayForward ();
    }

    public void AnimateExit ()
    {
        backgroundTweener.PlayReverse ();
        homeContainerTweener.PlayReverse ();
    }

    public void Tick ()
    {
    }

    // Called when the ranking server can't be reached.
    public void ShowInternetWarning ()
    {
        Singleton<GameController>.Instance.ShowHomeScreen ();
        // The warning's tweener is enabled before it plays, as the intro does for the others.
        internetWarningTweener.enabled = true;
        internetWarningTweener.PlayForward ();
    }

    //
    //      BUTTONS
    //

    public void StartGame_Callback ()
    {
        Singleton<InterfaceController>.Instance.ShowLayout (LayoutScreen.Game);
        Singleton<GameController>.Instance.StartGame ();
    }

    public void Settings_Callback ()
    {
        Singleton<InterfaceController>.Instance.ShowLayout (LayoutScreen.Settings);
    }

    public void Unlock_Callback ()
    {
        Singleton<InterfaceController>.Instance.ShowLayout (LayoutScreen.Unlock);
    }

    public void Ranking_Callback ()
    {
        Singleton<InterfaceController>.Instance.ShowLayout (LayoutScreen.Ranking);
    }

    public void CloseInternetWarning_Callback ()
    {
        internetWarningTweener.PlayReverse ();
    }
}
