/*
 * Runs up to two power-ups at once, each counting down specialDuration seconds of Time.deltaTime
 * only while the level is started, so the timeScale of 0 set by a pause also halts them. A pickup
 * goes to the first slot when it is empty and otherwise overwrites the second, and SetEffect
 * switches the matching flag, CharController mode or magnet collider on or off. Slots are emptied
 * or overwritten before EndEffect runs, because it leaves an effect on while either slot still
 * holds that special.
 */
using UnityEngine;

/// <summary>
/// The power-ups ("specials"): a first slot and a second one for a special picked while the first
/// runs, each lasting specialDuration seconds of game time while the run goes on.
/// </summary>
public class SpecialController : Singleton<SpecialController>
{
    protected SpecialController(){}

    public  bool        hasEscudoSpecial;
    public  bool        hasJumpSpecial;
    // The HUD's special bars assume ten seconds.
    public  float       specialDuration = 10f;

    private GameSpecial currentSpecial;
    private GameSpecial secondSpecial;
    private float       currentSpecialTimeLeft;
    private float       secondSpecialTimeLeft;

    public void Init ()
    {
        currentSpecial  = GameSpecial.None;
        secondSpecial   = GameSpecial.None;
    }

    public void ActivateSpecial (GameSpecial special)
    {
        // A pickup fills the first slot only when it is empty; with both slots full, it replaces
        // the second while the first runs on.
        if (currentSpecial == GameSpecial.None)
        {
            currentSpecial = special;
            currentSpecialTimeLeft = specialDuration;
        }
        else
        {
            // The old second special is kept so its effect can end after the slot takes the new
            // one; if both are the same special, EndEffect finds it still held and leaves it on.
            GameSpecial replaced = secondSpecial;
            secondSpecial = special;
            secondSpecialTimeLeft = specialDuration;
            EndEffect (replaced);
        }
        SetEffect (special, true);
    }

    private void Update ()
    {
        if (!Singleton<LevelController>.Instance.IsLevelStarted ())
            return;

        if (currentSpecial != GameSpecial.None)
        {
            currentSpecialTimeLeft -= Time.deltaTime;
            if (currentSpecialTimeLeft <= 0f)
            {
                GameSpecial ended = currentSpecial;
                // Emptied before EndEffect, which would otherwise still find the special held and
                // leave it on. Example: with Escudo in both slots, when the first runs out the
                // shield stays until the second does too.
                currentSpecial = GameSpecial.None;
                EndEffect (ended);
            }
        }
        if (secondSpecial != GameSpecial.None)
        {
            secondSpecialTimeLeft -= Time.deltaTime;
            if (secondSpecialTimeLeft <= 0f)
            {
                GameSpecial ended = secondSpecial;
                secondSpecial = GameSpecial.None;
                EndEffect (ended);
            }
        }
    }

    public void DeactivateSpecials ()
    {
        GameSpecial first = currentSpecial;
        GameSpecial second = secondSpecial;
        currentSpecial = GameSpecial.None;
        secondSpecial = GameSpecial.None;
        EndEffect (first);
        EndEffect (second);
    }

    // A special's effect is undone only when neither slot still holds it.
    private void EndEffect (GameSpecial special)
    {
        if (special != currentSpecial && special != secondSpecial)
            SetEffect (special, false);
    }

    private void SetEffect (GameSpecial special, bool enable)
    {
        // DoubleCoin and None have no case here: LevelController reads DoubleCoin from the slots
        // whenever a coin is touched.
        switch (special)
        {
            case GameSpecial.Escudo:
                hasEscudoSpecial = enable;
                break;
            case GameSpecial.DoubleJump:
                hasJumpSpecial = enable;
                Singleton<CharController>.Instance.EnableRunSpring (enable);
                break;
            case GameSpecial.SlowTime:
                Singleton<CharController>.Instance.EnableSlowDown (enable);
                break;
            case GameSpecial.Magnet:
                GameController.ReturnGameObjectFromTag (GameTagObject.Special_Magnet_Collider).GetComponent<Collider> ().enabled = enable;
                break;
        }
    }

    public GameSpecial GetCurrentGameSpecial ()
    {
        return currentSpecial;
    }

    public GameSpecial GetCurrentGameSecondSpecial ()
    {
        return secondSpecial;
    }

    public float GetCurrentSpecialTimeLeft ()
    {
        return currentSpecialTimeLeft;
    }

    public float GetCurrentSecondSpecialTimeLeft ()
    {
        return secondSpecialTimeLeft;
    }
}
