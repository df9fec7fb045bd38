using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses list rows. Returned objects wait inactive under the pool's object, so the pool must not
/// sit under a list that returns its children to it.
/// </summary>
public class SimpleObjectPool : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;

    private Stack<GameObject> inactiveInstances = new Stack<GameObject>();

    /// <summary>
    /// A reused instance comes back inactive and without a parent; a new one is as the prefab is.
    /// The caller activates it.
    /// </summary>
    public GameObject GetObject()
    {
        while (inactiveInstances.Count > 0)
        {
            GameObject spawned = inactiveInstances.Pop();
            // Skips rows destroyed while they waited in the pool.
            if (spawned != null)
            {
                spawned.transform.SetParent(null);
                return spawned;
            }
        }

        GameObject created = Instantiate(prefab);
        created.AddComponent<PooledObject>().pool = this;
        return created;
    }

    /// <summary>
    /// Objects that did not come from this pool are destroyed.
    /// </summary>
    public void ReturnObject(GameObject toReturn)
    {
        PooledObject pooledObject = toReturn.GetComponent<PooledObject>();
        if (pooledObject != null && pooledObject.pool == this)
        {
            toReturn.transform.SetParent(transform);
            toReturn.SetActive(false);
            inactiveInstances.Push(toReturn);
        }
        else
        {
            Debug.LogWarning("Not from this pool, destroyed: " + toReturn.name);
            Destroy(toReturn);
        }
    }
}
