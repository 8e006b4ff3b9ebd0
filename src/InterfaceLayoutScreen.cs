/// <summary>
/// A UI layout that InterfaceController shows and hides.
/// </summary>
public interface InterfaceLayoutScreen
{
    void AnimateIntro ();
    void AnimateExit ();
    void Tick ();
}
