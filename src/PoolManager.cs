/*
 * Keeps reusable Rope and Audio objects. Start instantiates amountToPool inactive copies for each
 * ObjectToPool entry into the list for its PoolType; entries are matched by PoolType, so their
 * order does not matter. GetItem returns an inactive object, and the caller must activate it to
 * claim it, or the same object is returned again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public enum PoolType
{
    Rope,
    Audio
}

[Serializable]
public struct ObjectToPool
{
    /// <summary>
    /// amountToPool sets how many copies Start makes, and CanSpawnNew lets the pool grow past that
    /// count.
    /// </summary>
    public PoolType PoolType;
    public GameObject ObjectPrefab;
    public int amountToPool;
    public bool CanSpawnNew;
}

public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    private void Awake()
    {
        // The last PoolManager to wake becomes the shared instance.
        instance = this;
    }

    public List<GameObject> pooledObjectsRope;

    [SerializeField, Tooltip("Pool 0 = Rope | Pool 1 = Audio")] List<ObjectToPool> ObjectsToPool;
    public List<GameObject> pooledAudiosObject;

    /// <summary>
    /// The lists are created here, so GetItem needs this Start to have run first.
    /// </summary>
    void Start()
    {
        #region Rope Pool
        pooledObjectsRope = new List<GameObject>();
        GameObject tmp = new GameObject();

        foreach (var pool in ObjectsToPool)
        {
            if (pool.PoolType == PoolType.Rope)
            {
                tmp = pool.ObjectPrefab;
                for (int i = 0; i < pool.amountToPool; i++)
                {
                    GameObject obj = Instantiate(tmp);
                    obj.SetActive(false);
                    pooledObjectsRope.Add(obj);
                }
            }
        }
        #endregion
        #region Audio Pool
        pooledAudiosObject = new List<GameObject>();

        foreach (var pool in ObjectsToPool)
        {
            if (pool.PoolType == PoolType.Audio)
            {
                tmp = pool.ObjectPrefab;
                for (int i = 0; i < pool.amountToPool; i++)
                {
                    GameObject obj = Instantiate(tmp);
                    obj.SetActive(false);
                    pooledAudiosObject.Add(obj);
                }
            }
        }
        #endregion
    }

    public GameObject GetItem(PoolType inPoolType)
    {
        switch (inPoolType)
        {
            case PoolType.Rope:
                return GetRopeItem();

            case PoolType.Audio:
                return GetAudioItem();
        }
        // Only a value outside the two cases reaches this.
        return null;
    }
    /// <summary>
    /// Picks the first inactive rope. If all are active, it instantiates one more from the first
    /// Rope entry with CanSpawnNew, or else returns null; with five pooled ropes all active, the
    /// next request grows the list to six.
    /// </summary>
    GameObject GetRopeItem()
    {
        for (int i = 0; i < pooledObjectsRope.Count; i++)
        {
            if (!pooledObjectsRope[i].activeInHierarchy)
                return pooledObjectsRope[i];
        }
        foreach (var pool in ObjectsToPool)
        {
            if (pool.CanSpawnNew == true && pool.PoolType == PoolType.Rope)
            {
                GameObject obj = Instantiate(pool.ObjectPrefab);
                obj.SetActive(false);
                pooledObjectsRope.Add(obj);
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same search and growth rule as the rope pool, for Audio entries.
    /// </summary>
    GameObject GetAudioItem()
    {
        for (int i = 0; i < pooledAudiosObject.Count; i++)
        {
            if (!pooledAudiosObject[i].activeInHierarchy)
            {
                return pooledAudiosObject[i];
            }
        }
        foreach (var pool in ObjectsToPool)
        {
            if (pool.CanSpawnNew == true && pool.PoolType == PoolType.Audio)
            {
                GameObject obj = Instantiate(pool.ObjectPrefab);
                obj.SetActive(false);
                pooledAudiosObject.Add(obj);
                Debug.Log(pooledAudiosObject.Count);
                return obj;
            }
        }
        return null;
    }
}
