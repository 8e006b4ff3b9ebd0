/*
 * Manages one pool of instances of a single prefab chosen by poolType, all parented under a named
 * child of the pool container object. PoolController.CreatePool sets the public fields, then Init
 * creates the parent and allocates initialAlloc instances. Spawn pops an inactive instance,
 * growing the pool by blockAlloc when it is empty, and activates it through PoolObject.OnSpawn.
 * Despawn deactivates an instance through OnDespawn and pushes it back. SpawnCount tracks how many
 * instances are out and never drops below zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoolObjectController {

    /// <summary>
    /// Holds inactive instances ready for reuse. It is a stack, so the most recently returned
    /// instance is handed out next.
    /// </summary>
    Stack<GameObject> Pool;
    List<GameObject> PoolAllocatedList;
    public int initialAlloc;
    public int blockAlloc;
    public PoolType poolType;

    Transform poolParentObject;

    int SpawnCount;

    public void Init() {
        GameObject manager = GameController.ReturnGameObjectFromTag(GameTagObject.PoolContainer);

        // The child is named after the type, for example "Pool - Coin", which groups the instances
        // in the hierarchy.
        GameObject newObject = new GameObject();
        newObject.transform.parent = manager.transform;
        newObject.name = "Pool - " + poolType.ToString();
        poolParentObject = newObject.transform;

        // The capacity is only an initial size; the stack grows as later blocks are pushed.
        Pool = new Stack<GameObject>(initialAlloc);
        AllocBlocks(initialAlloc);
    }

    public Transform GetParent() {
        return poolParentObject;
    }

    void AllocBlocks(int allocNum) {
        GameObject p = ReturnPoolPrefabObject(this.poolType);
        for (int i = 0; i < allocNum; i++) {
            GameObject pObject = Object.Instantiate(p) as GameObject;
            // The loop index is appended to each name and restarts at 0 for every block. A second
            // coin block of 20 therefore reuses suffixes 0 to 19.
            pObject.name += i.ToString();
            pObject.transform.parent = poolParentObject;
            // Instances start inactive; PoolObject.OnSpawn activates them when they are handed
            // out.
            pObject.SetActive(false);
            Pool.Push(pObject);

            PoolObject objectPool = pObject.GetComponent<PoolObject>();
            if (objectPool) {
                Singleton<PoolController>.Instance.objectMainList.Add(objectPool);
            }
        }
    }

	/// <summary>
	/// Maps each type to a prefab name loaded from a Resources folder. A type without a case
	/// returns null.
	/// </summary>
	public static GameObject ReturnPoolPrefabObject(PoolType type) {
		GameObject obj = null;
        switch(type) {
            case PoolType.Coin:
                obj = (GameObject)Resources.Load("moeda");
                break;
            case PoolType.ManWall:
                obj = (GameObject)Resources.Load("barreira_futebol");
                break;
            case PoolType.Barrier_JumpOver:
                obj = (GameObject)Resources.Load("barreira_jumpover");
                break;
            case PoolType.Barrier_SlideJump:
                obj = (GameObject)Resources.Load("barreira_jumpslide");
                break;
            case PoolType.Barrier_SlideUnder:
                obj = (GameObject)Resources.Load("barreira_slideunder");
                break;
            case PoolType.Ambulance:
                obj = (GameObject)Resources.Load("ambulancia");
                break;
            case PoolType.GolfCart:
                obj = (GameObject)Resources.Load("carrinho_maca");
                break;
            case PoolType.Container:
                obj = (GameObject)Resources.Load("container");
                break;
            case PoolType.ContainerRamp:
                obj = (GameObject)Resources.Load("container_rampa");
                break;
            case PoolType.Ball:
                obj = (GameObject)Resources.Load("bola");
                break;
        }
        return obj;
	}

    public void ReclamePool() {

    }

    public GameObject Pop() {
        if (Pool.Count > 0) {
            SpawnCount++;
            return Pool.Pop();
        }

        // When the stack is empty, another block is allocated and Pop retries. With blockAlloc 5,
        // an empty pool gains five new instances and hands one of them out.
        AllocBlocks(blockAlloc);
            
        return Pop();
    }


    public void Push(GameObject go) {
        // Clamped so the count stays at zero or above, even if there are more pushes than pops.
        SpawnCount = Mathf.Max(SpawnCount - 1, 0);
        
        Pool.Push(go);
    }
    

    public GameObject Spawn() {
        GameObject go = Pop();
        if (go != null)
            go.GetComponent<PoolObject>().OnSpawn();
        
        return go;
    }

    public void Despawn(GameObject go) {
        PoolObject po = go.GetComponent<PoolObject>();
        // Objects from another pool, and objects already returned, are rejected, so a repeated
        // despawn has no effect.
        if (po == null || po.poolType != this.poolType || !po.isSpawned)
            return;
        
        po.OnDespawn();
        Push(go);
    }

}
