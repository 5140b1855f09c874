/*
 * Base class for spawners that keep one object at their own position. Start spawns an object
 * unless an instance is already assigned. RespawnObject replaces the instance with a new copy of
 * the subclass's prefab, and a null prefab leaves none. OnObjectSpawned lets subclasses set up the
 * new object.
 */
using UnityEngine;

public abstract class ResetableObjectSpawner : MonoBehaviour
{
    public GameObject SpawnedObjectInstance;

    protected virtual void Start()
    {
        if (SpawnedObjectInstance == null)
            RespawnObject();
    }

    public void RespawnObject()
    {
        if (SpawnedObjectInstance != null)
            Destroy(SpawnedObjectInstance);

        SpawnedObjectInstance = null;
        var prefab = GetResetableObjectPrefab();
        if (prefab == null)
            return;

        SpawnedObjectInstance = Instantiate(prefab, transform.position, Quaternion.identity);
        OnObjectSpawned(SpawnedObjectInstance);
    }

    protected abstract GameObject GetResetableObjectPrefab();

    protected virtual void OnObjectSpawned(GameObject spawnedObject)
    {
    }
}
