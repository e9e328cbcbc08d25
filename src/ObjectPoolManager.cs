/*
 * This pre-creates inactive copies of each catalogued prefab at startup and hands out an inactive
 * one by type. Callers activate what they receive and deactivate it to give it back, since the
 * manager only scans for inactive instances. When all instances of a type are active, a new one is
 * created and added, and the recorded size is raised to match.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
	[System.Serializable]
	public class ObjectPool
	{
		public eOBJECT_TYPE type;
		public GameObject objectPrefab;
		[SerializeField] List<GameObject> pool;
		public int size = 10;
		
		public List<GameObject> Pool
		{
			get { return pool; }
			set { pool = value; }
		}
	}

	/*
	 *	Member Fields
	 */
	
	// inspector
	[SerializeField] List<ObjectPool> catalog = new List<ObjectPool>();
	
	
	/*
	 *	Property
	 */
	
	public List<ObjectPool> Catalog
	{
		get { return catalog; }
	}
	
	
	/*
	 *	MonoBehaviour
	 */

	void Awake()
	{
        // initialize object pool
        for (int i = 0; i < catalog.Count; ++i)
        {
            // This replaces any inspector-set list with size fresh inactive instances. A size of
            // zero leaves the pool empty until the first request.
            catalog[i].Pool = new List<GameObject>(catalog[i].size);
            for (int j = 0; j < catalog[i].size; ++j)
            {
                GameObject dummy = GameObject.Instantiate(catalog[i].objectPrefab);
                dummy.SetActive(false);
                catalog[i].Pool.Add(dummy);
            }
        }
	}
	

	/*
	 *	Methods
	 */
    
    public GameObject GetObject(eOBJECT_TYPE type)
    {
        // Get specified object pool
        ObjectPool objectPool = catalog.Find(x => x.type == type);
        
        // The object pool is missing.
        if (objectPool == null)
        {
            // Null is returned only when no catalog entry has this type, so callers must handle
            // it.
            Singleton<UIDebugLabel>.Instance.LogWarning("There is no [" + type + "] type in this object pool");
            return null;
        }
        
        // An object counts as free whenever it is not active in the hierarchy, which includes one
        // whose parent is inactive.
        for (int i = 0; i < objectPool.Pool.Count; ++i)
        {
            //  Find the object if it's not already running
            if (!objectPool.Pool[i].activeInHierarchy)
                return objectPool.Pool[i];
        }
        
        // new instantiate
        var dummy = GameObject.Instantiate(objectPool.objectPrefab);
        // The new object is returned inactive like pooled ones. For example, with size 10 and all
        // in use, the pool grows to 11 and size becomes 11.
        dummy.SetActive(false);
        objectPool.Pool.Add(dummy);
        if (objectPool.size < objectPool.Pool.Count)
            objectPool.size = objectPool.Pool.Count;
        return dummy;
    }
}
