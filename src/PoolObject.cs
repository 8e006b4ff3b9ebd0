/*
 * Per-instance component that records which pool an object belongs to and whether it is currently
 * out, and gives coins a magnet pull. When a coin's trigger touches the magnet collider, it locks
 * onto the player and moves each frame toward a point above and ahead of the player. OnSpawn and
 * OnDespawn do nothing when isSpawned is already in the requested state. OnDespawn also clears the
 * target and resets the transform, so a reused instance starts fresh.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour {

    public PoolType poolType;

    public Transform target;

    /// <summary>
    /// PoolObjectController.Despawn skips objects where this is false, so despawning twice never
    /// pushes the same instance back twice.
    /// </summary>
    public bool isSpawned;

    void Awake() {
        this.target = null;
    }

    public void SetTarget(Transform trgt) {
        this.target = trgt;
    }

    void Update() {
        if (this.poolType == PoolType.Coin) {
            if (this.target) {
                // The goal is offset one unit up and half a unit forward. MoveTowards caps each
                // step at 1.5 units per frame, whatever the frame time.
                transform.position = Vector3.MoveTowards(transform.position, this.target.transform.position + Vector3.up + Vector3.forward/2.0f, 1.5f);
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (this.poolType == PoolType.Coin) {
            if (other.gameObject.tag == GameController.ReturnStringFromTag(GameTagObject.Special_Magnet_Collider)) {
                this.target = GameController.ReturnGameObjectFromTag(GameTagObject.Player).transform;
            }
        }
    }

    void SetObjectList() {
    }

    void SetObjectActive(bool active) {
        this.gameObject.SetActive(active);
    }

    public void Despawn() {
        PoolController.Despawn(this.gameObject);
    }

    public void OnSpawn() {
        if (this.isSpawned)
            return;
        
        this.isSpawned = true;
        SetObjectActive(true);
    }

    public void OnDespawn() {
        if (!this.isSpawned)
            return;

        if (this.target != null) {
            this.target = null;
        }

        this.isSpawned = false;
        SetObjectActive(false);
        this.gameObject.transform.localPosition = Vector3.zero;
        this.gameObject.transform.eulerAngles = Vector3.zero;
        this.gameObject.transform.localEulerAngles = Vector3.zero;

        // Coins have their CoinAnimationController disabled on return; OnSpawn does not touch it.
        if (this.poolType == PoolType.Coin) {
            CoinAnimationController anim = this.gameObject.GetComponent<CoinAnimationController>();
            if (anim) {
                anim.enabled = false;
            }
        }
    }

}
