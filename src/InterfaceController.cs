/*
 * Keeps one interface layout screen active at a time. ShowLayout plays the exit animation on the
 * current screen, picks the layout object assigned to the requested LayoutScreen, plays its intro
 * and records which one is shown. Tick forwards GameController's fixed-step tick to that screen.
 * The public layout fields are the screen objects the switch chooses from.
 */
using UnityEngine;

public class InterfaceController : Singleton<InterfaceController>
{
    protected InterfaceController() 
    {
    }

    private LayoutScreen                currentLayout;
    private InterfaceLayoutScreen       layoutScreen;

    public  LayoutScreen                lastLayoutScreen;
    public  InterfaceLayoutPickTeam     layoutPickTeam;
    public  InterfaceLayoutHome         layoutHome;
    public  InterfaceLayoutGame         layoutGame;
    public  InterfaceLayoutEndGame      layoutEndGame;
    public  InterfaceLayoutRanking      layoutRanking;
    public  InterfaceLayoutSettings     layoutSettings;
    public  InterfaceUnlockLayout       layoutUnlock;

    public void Init ()
    {
        // Clearing to Null lets the first ShowLayout of any real screen pass the same-screen
        // check.
        currentLayout = LayoutScreen.Null;
    }

    public void Tick ()
    {
        if (layoutScreen != null)
            layoutScreen.Tick ();
    }

    // Hides the current interface layout
    public void HideCurrentLayout ()
    {
        if (layoutScreen != null)
            layoutScreen.AnimateExit ();

        // Clearing currentLayout as well means a later ShowLayout for the same screen is not
        // skipped as a repeat.
        layoutScreen = null;
        currentLayout = LayoutScreen.Null;
    }

    // Shows a desired interface layout
    public void ShowLayout (LayoutScreen layout)
    {
        // Asking for the screen already shown does nothing, so its intro is not replayed; the
        // enum's default value is refused as well.
        if (layout == currentLayout || layout == default(LayoutScreen))
            return;

        if (layoutScreen != null)
            layoutScreen.AnimateExit ();

        switch (layout)
        {

            case LayoutScreen.PickTeam:
                layoutScreen = layoutPickTeam;
                break;
            case LayoutScreen.Home:
                layoutScreen = layoutHome;
                break;

            case LayoutScreen.Ranking:
                layoutScreen = layoutRanking;
                break;

            case LayoutScreen.Game:
                layoutScreen = layoutGame;
                break;

            case LayoutScreen.End:
                layoutScreen = layoutEndGame;
                break;

            case LayoutScreen.Settings:
                layoutScreen = layoutSettings;
                break;

            case LayoutScreen.Unlock:
                layoutScreen = layoutUnlock;
                break;

        }
        currentLayout = layout;
        layoutScreen.AnimateIntro ();
    }

    public LayoutScreen GetCurrentLayout ()
    {
        return currentLayout;
    }
}
