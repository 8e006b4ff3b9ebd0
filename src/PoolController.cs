/*
 * Keeps one PoolObjectController per PoolType in a static dictionary and routes spawn and despawn
 * requests to the right one. Init must run before any Spawn because it fills the dictionary, and a
 * second call would hit Dictionary.Add with keys already present and throw. Despawning finds the
 * pool through the PoolObject component on the instance. ReclameAllPools sweeps the scene by tag
 * to return live objects in bulk, then asks LevelPoolController to hide specials.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolController : Singleton<PoolController> {

    /// <summary>
    /// PoolObjectController.AllocBlocks appends every PoolObject it creates to this list. Init
    /// replaces the list, so Init has to run before the first CreatePool.
    /// </summary>
    public List<PoolObject> objectMainList;

    protected PoolController() {
    }

    private static Dictionary<PoolType, PoolObjectController> Pools = new Dictionary<PoolType, PoolObjectController>();

	public void Init() {
        this.objectMainList = new List<PoolObject>();
        // The first number is how many instances are made up front; the second is how many are
        // added each time the pool runs dry. For example, coins start at 80 and grow by 20 at a
        // time.
        CreatePool(PoolType.Coin, 80, 20);
        CreatePool(PoolType.ManWall, 20, 5);
        CreatePool(PoolType.Ambulance, 5, 5);
        CreatePool(PoolType.GolfCart, 5, 5);
        CreatePool(PoolType.Barrier_SlideUnder, 10, 5);
        CreatePool(PoolType.Barrier_JumpOver, 10, 5);
        CreatePool(PoolType.Barrier_SlideJump, 10, 5);
        CreatePool(PoolType.Container, 20, 5);
        CreatePool(PoolType.ContainerRamp, 10, 5);
        CreatePool(PoolType.Ball, 15, 5);
    }

    /// <summary>
    /// pool.Init instantiates the prefabs immediately, so the cost of initialAlloc instances is
    /// paid during this call.
    /// </summary>
    public void CreatePool(PoolType type, int initialAlloc, int blockAlloc) {
        PoolObjectController pool = new PoolObjectController();
        pool.poolType = type;
        pool.initialAlloc = initialAlloc;
        pool.blockAlloc = blockAlloc;
        pool.Init();
        Pools.Add(type, pool);
    }

    public void ReclameAllPools() {
        // FindGameObjectsWithTag returns only active objects, which are the spawned ones, because
        // despawned instances are deactivated.
        GameObject[] coins = GameObject.FindGameObjectsWithTag(GameController.ReturnStringFromTag(GameTagObject.Coin));
        RestartPoolObjects(coins);

        GameObject[] normalWalls = GameObject.FindGameObjectsWithTag(GameController.ReturnStringFromTag(GameTagObject.Wall));
        RestartPoolObjects(normalWalls);

        GameObject[] slideWalls = GameObject.FindGameObjectsWithTag(GameController.ReturnStringFromTag(GameTagObject.WallSlide));
        RestartPoolObjects(slideWalls);

        GameObject[] balls = GameObject.FindGameObjectsWithTag(GameController.ReturnStringFromTag(GameTagObject.Ball));
        RestartPoolObjects(balls);

        LevelPoolController llevelPoolController = Singleton<LevelPoolController>.Instance;
        llevelPoolController.HideSpecials();
    }

    private void RestartPoolObjects(GameObject[] objects) {
        foreach(GameObject currentObject in objects) {
            PoolObject poolObject = currentObject.GetComponent<PoolObject>();
            if (poolObject) {
                poolObject.Despawn();
            }
        }
    }

	public void Tick() {
		
	}

    public static GameObject Spawn(PoolType type) {
        PoolObjectController pool;
        if (Pools.TryGetValue(type, out pool)) {
            return pool.Spawn();
        }

        // An unknown type is logged and null is returned, so callers must handle a null result.
        Debug.Log("CANNOT GET POOL TYPE : " + type);
        return null;
    }

    public static void Despawn(GameObject go) {
        if (go == null)
            return;

        PoolObject poolObject = go.GetComponent<PoolObject>();
        // An object without a PoolObject cannot be matched to a pool, so it is destroyed rather
        // than returned.
        if (poolObject == null) {
            Destroy(go);
        } else {
            // The indexer throws if no pool is registered for this poolType. The pool's own
            // Despawn ignores objects that are already despawned.
            Pools[poolObject.poolType].Despawn(go);
        }
    }
}
