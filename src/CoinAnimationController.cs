using UnityEngine;

/// <summary>
/// The coin's animation behaviour; PoolObject switches it off when the coin goes back to its pool.
/// </summary>
public class CoinAnimationController : MonoBehaviour
{
}
