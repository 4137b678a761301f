using UnityEngine;

public static class ObjectPool
{
    /// <summary>
    /// Gives the object back to the pool after delay seconds. poolName is not needed: the pool
    /// manager finds the pool from the object.
    /// </summary>
    public static void PoolDestroy(GameObject go, float delay = 0f, string poolName = null)
    {
        AssetUtility.PoolDestroy(go, delay);
    }
}
