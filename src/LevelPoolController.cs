using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out each leg of the loop as the runner reaches it: rows of pooled barriers, coins and
/// balls on random lanes, and now and then one of the scene's special pickups.
/// </summary>
public class LevelPoolController : Singleton<LevelPoolController>
{
    protected LevelPoolController(){}

    // One pickup for each Tag_Special_* tag, placed in the scene.
    public  GameObject[]        specialPickups;

    private float               laneSize            = 5f;
    private float               rowInterval         = 30f;
    private float               firstLegEmptyStretch = 60f;
    private float               legEndMargin        = 30f;
    private int                 coinsInLine         = 5;
    private float               coinSpacing         = 3f;

    private List<GameObject>    legObjects          = new List<GameObject>();

    private static readonly PoolType[] barrierTypes = { PoolType.ManWall, PoolType.Ambulance, PoolType.GolfCart, PoolType.Barrier_SlideUnder, PoolType.Barrier_JumpOver, PoolType.Barrier_SlideJump, PoolType.Container, PoolType.ContainerRamp };

    /// <summary>
    /// Lays out the leg that starts at corner with the heading rotation (0: +z, 90: +x, 180: -z,
    /// 270: -x), after returning the objects of the leg just run that are still out.
    /// </summary>
    public void LoadLaneRandomPrefabs (Vector3 corner, float rotation)
    {
        foreach (GameObject legObject in legObjects)
        {
            if (legObject.activeSelf)
                PoolController.Despawn (legObject);
        }
        legObjects.Clear ();
        HideSpecials ();

        Quaternion heading  = Quaternion.Euler (0f, rotation, 0f);
        Vector3 forward     = heading * Vector3.forward;
        Vector3 right       = heading * Vector3.right;
        float legLength     = (rotation == 0f || rotation == 180f) ? 952f : 578f;
        // The run starts at the first corner, so that leg leaves the runner a stretch to speed up.
        float start         = (corner == Vector3.zero && rotation == 0f) ? firstLegEmptyStretch : rowInterval;

        for (float distance = start; distance < legLength - legEndMargin; distance += rowInterval)
        {
            // At most one barrier a row, so that a lane always stays open.
            int barrierLane = Random.Range (0, 2) == 0 ? Random.Range (-1, 2) : 2;
            if (barrierLane != 2)
                Place (barrierTypes[Random.Range (0, barrierTypes.Length)], corner + forward * distance + right * (barrierLane * laneSize), rotation);

            int coinLane = Random.Range (-1, 2);
            if (coinLane != barrierLane)
            {
                for (int i = 0; i < coinsInLine; i++)
                    Place (PoolType.Coin, corner + forward * (distance + i * coinSpacing) + right * (coinLane * laneSize), rotation);
            }

            Vector3 between = corner + forward * (distance + rowInterval / 2f) + right * (Random.Range (-1, 2) * laneSize);
            int extra = Random.Range (0, 8);
            if (extra == 0)
                Place (PoolType.Ball, between, rotation);
            else if (extra == 1 && specialPickups.Length > 0)
            {
                // Each pickup is one scene object, so it shows at most once a leg.
                GameObject pickup = specialPickups[Random.Range (0, specialPickups.Length)];
                if (!pickup.activeSelf)
                {
                    pickup.transform.position = between;
                    pickup.SetActive (true);
                }
            }
        }
    }

    private void Place (PoolType type, Vector3 position, float rotation)
    {
        GameObject spawned = PoolController.Spawn (type);
        spawned.transform.position = position;
        spawned.transform.eulerAngles = new Vector3 (0f, rotation, 0f);
        legObjects.Add (spawned);
    }

    public void HideSpecials ()
    {
        foreach (GameObject pickup in specialPickups)
            pickup.SetActive (false);
    }
}
