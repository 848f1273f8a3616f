using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Poolable
{
    public PoolType poolType { get; set; }
    public GameObject GameObject { get; set; }

    public Poolable(PoolType type, GameObject obj) 
    {
        poolType = type;
        GameObject = obj;
    }
}

/// <summary>
/// First ObjectPooling becomes the instance; later copies destroy their whole GameObject.
/// </summary>
public class ObjectPooling : MonoBehaviour
{
    // Setup Object Pool (In a public array you can store the different object to store in the pool)
    public static ObjectPooling instance;
    public ObjectToPool[] PoolSetting;
   
    // Creation a list for the GameObject inside the PoolManager
    public List<Poolable> Pool;

    // Map for item classification
    public Dictionary<PoolType, ObjectToPool> PoolInfo;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //Instantiate Pool in the Start function.
    //Using a loop the manager can create the adeguate number of object to store in the array
    void Start()
    {
        Pool = new List<Poolable>();
        //Locally instanting the classification of the prefab
        PoolInfo = new Dictionary<PoolType, ObjectToPool>();

        // A PoolType listed twice throws on Add, since dictionary keys must be unique.
        foreach (ObjectToPool setting in PoolSetting)
        {
            //Classifying the prefab 
            PoolInfo.Add(setting.PoolType, setting);

            for (int i = 0; i < setting.amountToPool; i++) 
                CreateNewItem(setting.PoolType);
        }
    }


    //Geting the Object pooled. In the void i set up a loop that will check the pool
    //if the obj type is the same of the spawner and if it's already in the Hiererchy,
    //then the manager will return the GO without istancing a copy
    public GameObject GetItem(PoolType type)
    {
        //Checking that the typology of object is inside the dictionary
        if (PoolInfo.ContainsKey(type) == false)
        {
            Debug.LogError("Item type not found in the pool");
            return null;
        }

        for (int i = 0; i < Pool.Count; i++)
        {
            // An item counts as free while it is inactive in the hierarchy.
            if (Pool[i].poolType == type && !Pool[i].GameObject.activeInHierarchy) 
            {
                return Pool[i].GameObject;
            }
        }

        // When every item is in use, a new one is made only if the type allows it; otherwise null.
        if (PoolInfo[type].CanSpawnNew)
        {
            Debug.LogError("Spawned a new Item");
            return CreateNewItem(type);
        }
        Debug.LogError("Denied the spawn of a new Item");
        return null;
    }

    //Action of instancing a new prefab and adding the pool list
    //This Void will be used in the start function and later
    public GameObject CreateNewItem(PoolType _type)
    {
        // Items start at the origin inactive; callers place and activate them.
        GameObject item = Instantiate(PoolInfo[_type].ObjectPrefab, Vector3.zero, Quaternion.identity);
        item.SetActive(false);

        Poolable newItem = new Poolable(PoolInfo[_type].PoolType, item);
        Pool.Add(newItem);

        return item;
    }
}
