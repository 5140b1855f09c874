// Stand-in for Unity's Tilemaps ITilemap and 2D Extras' RuleTile (the packages are not available here).
using UnityEngine;
using UnityEngine.Tilemaps;

namespace UnityEngine.Tilemaps
{
    public class ITilemap
    {
    }
}

public class RuleTile : ScriptableObject
{
    public virtual bool StartUp(Vector3Int location, ITilemap tilemap, GameObject instantiatedGameObject)
    {
        return true;
    }
}
