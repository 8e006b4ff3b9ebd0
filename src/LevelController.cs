/*
 * Holds whether a run is started and whether it is paused, and sets Time.timeScale to match: 1 to
 * run, 0 to pause. StartLevel resets the score before telling CharController to start. HitLogic,
 * which does nothing unless a run is started, turns each touched tag into coins, a wall hit or a
 * special. EndLevel stops the run, ends the specials, posts coins, distance and team to
 * RankingController and shows the End layout, while ResetLevel clears state without starting again
 * and RestartLevel runs the two in turn.
 */
using UnityEngine;

/// <summary>
/// Starts, pauses, ends and resets a run, and turns what the runner touches into its effect.
/// </summary>
public class LevelController : Singleton<LevelController>
{
    /// <summary>
    /// Protected so other code can't create one with new; it is reached through
    /// Singleton&lt;LevelController&gt;.Instance.
    /// </summary>
    protected LevelController(){}

    /// <summary>
    /// Coins one ball is worth: with the default 10, a ball adds 10 coins, whatever specials are
    /// on.
    /// </summary>
    public  int         ballBonusCoins = 10;

    private bool        isLevelStarted;
    private bool        isLevelPaused;

    public void Init ()
    {
        isLevelStarted  = false;
        isLevelPaused   = false;
    }

    public void StartLevel ()
    {
        Singleton<ScoreController>.Instance.Reset ();
        Time.timeScale = 1f;
        isLevelStarted = true;
        Singleton<CharController>.Instance.StartGame ();
    }

    public bool IsLevelStarted ()
    {
        return isLevelStarted;
    }

    public bool IsLevelPaused ()
    {
        return isLevelPaused;
    }

    public void PauseGame ()
    {
        isLevelPaused = true;
        Time.timeScale = 0f;
    }

    public void ResumeGame ()
    {
        isLevelPaused = false;
        Time.timeScale = 1f;
    }

    public void HitLogic (GameTagObject tagObject, Collider collider)
    {
        // Touches before StartLevel or after EndLevel count for nothing; a pause alone does not
        // block them, since it leaves isLevelStarted set.
        if (!isLevelStarted)
            return;

        SpecialController specialController = Singleton<SpecialController>.Instance;
        switch (tagObject)
        {
            case GameTagObject.Wall:
            case GameTagObject.WallSlide:
                Singleton<CharController>.Instance.HitWallLogic (tagObject, collider);
                break;

            case GameTagObject.Coin:
                // Either slot counts: DoubleCoin in the second slot beside Magnet in the first
                // still makes a coin worth 2.
                if (specialController.GetCurrentGameSpecial () == GameSpecial.DoubleCoin || specialController.GetCurrentGameSecondSpecial () == GameSpecial.DoubleCoin)
                    Singleton<ScoreController>.Instance.AddCoins (2);
                else
                    Singleton<ScoreController>.Instance.AddCoin ();
                Singleton<CharController>.Instance.PlayCoinEffect ();
                PoolController.Despawn (collider.gameObject);
                break;

            case GameTagObject.Ball:
                Singleton<ScoreController>.Instance.AddCoins (ballBonusCoins);
                Singleton<InterfaceController>.Instance.layoutGame.ShowBallText ();
                PoolController.Despawn (collider.gameObject);
                break;

            case GameTagObject.Special_Blocker:
                PickSpecial (GameSpecial.Escudo, collider);
                break;

            case GameTagObject.Special_Jump:
                PickSpecial (GameSpecial.DoubleJump, collider);
                break;

            case GameTagObject.Special_Slowdown:
                PickSpecial (GameSpecial.SlowTime, collider);
                break;

            case GameTagObject.Special_2x:
                PickSpecial (GameSpecial.DoubleCoin, collider);
                break;

            case GameTagObject.Special_Magnet:
                PickSpecial (GameSpecial.Magnet, collider);
                break;
        }
    }

    private void PickSpecial (GameSpecial special, Collider pickup)
    {
        Singleton<SpecialController>.Instance.ActivateSpecial (special);
        // Special pickups are scene objects that LevelPoolController shows and hides, so they are
        // hidden here instead of being despawned to the pool.
        pickup.gameObject.SetActive (false);
    }

    // Called by CharController.HitWall when the runner dies.
    public void EndLevel ()
    {
        // Cleared first, so HitLogic ignores any touch that arrives while the run is being closed.
        isLevelStarted = false;
        Singleton<SpecialController>.Instance.DeactivateSpecials ();

        ScoreController scoreController = Singleton<ScoreController>.Instance;
        scoreController.UpdateScoreAndDistance ();
        // The distance is cast to int, which drops the fraction: 123.9 is posted as 123.
        Singleton<RankingController>.Instance.PostScore (scoreController.ReturnCurrentTotalCoins (), (int) scoreController.ReturnCurrentTotalDistance (), Singleton<CharacterTeamController>.Instance.GetCurrentTeam ());

        Singleton<InterfaceController>.Instance.ShowLayout (LayoutScreen.End);
    }

    public void ResetLevel ()
    {
        isLevelStarted  = false;
        isLevelPaused   = false;
        Singleton<SpecialController>.Instance.DeactivateSpecials ();
        Time.timeScale  = 1f;
        Singleton<ScoreController>.Instance.Reset ();
    }

    public void RestartLevel ()
    {
        ResetLevel ();
        StartLevel ();
    }
}
