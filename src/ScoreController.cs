/*
 * Accumulates coins and distance for the current run and folds them into the per-team totals held
 * by CharacterTeamController. Reset clears the run counters, and AddCoin, AddCoins and AddDistance
 * grow them during play. UpdateScoreAndDistance commits the run; each call adds currentCoinTotal
 * to the team score again, so it belongs once per run, before the next Reset.
 */
using UnityEngine;
using ObriRia;

public class ScoreController : Singleton<ScoreController> {

    int totalCoins;
    float bestDistance;

    int currentCoinTotal;
    float currentDistanceTotal;

    protected ScoreController() {

    }

    public void Init() {

    }

    public void Reset() {
        this.currentCoinTotal = 0;
        this.currentDistanceTotal = 0.0f;
    }

    public void AddCoin() {
        currentCoinTotal += 1;
    }

    public void AddCoins(int coins) {
        currentCoinTotal += coins;
    }

    public int ReturnTotalCoins() {
        return totalCoins;
    }

    public int ReturnCurrentTotalCoins() {
        return this.currentCoinTotal;
    }

    public void AddDistance(float dist) {
        this.currentDistanceTotal += dist;
    }

    public void UpdateScoreAndDistance() {
        int previousCoinTotal = Singleton<CharacterTeamController>.Instance.GetCurrentTeamScore();
        // totalCoins is computed from the team score read before this run's coins are added to it.
        totalCoins = previousCoinTotal + currentCoinTotal;

        // Badu earns a truncated 20% bonus. With 47 coins the bonus is 9.4, so 9 is added both to
        // the run total (56) and to totalCoins.
        if (Singleton<CharacterTeamController>.Instance.GetCurrentCharacter() == Character.Badu) {
            float bonus = currentCoinTotal * 0.2f;
            currentCoinTotal += (int)bonus;
            totalCoins += (int)bonus;
        }

        Singleton<CharacterTeamController>.Instance.AddCurrentTeamScore(currentCoinTotal);

        // Team distance is stored as an int. A run of 135.7 against a stored 120 saves 135, while
        // bestDistance keeps 135.7.
        int previousBestDistance = Singleton<CharacterTeamController>.Instance.GetCurrentTeamDistance();
        bestDistance = previousBestDistance;
        if (previousBestDistance < this.currentDistanceTotal) {
            bestDistance = this.currentDistanceTotal;
            Singleton<CharacterTeamController>.Instance.SetCurrentTeamDistance((int)this.currentDistanceTotal);
        }
    }

    public float ReturnCurrentTotalDistance() {
        return this.currentDistanceTotal;
    }

    public float ReturnBestDistance() {
        return this.bestDistance;
    }

    public void Tick() {
    }
}
