/*
 * Recycles instances of one PooledObj prefab. Inactive instances wait on a stack: Get pops one or
 * creates a new one, and Release deactivates an instance, reparents it under the pool and pushes
 * it back. Each instance is created under the pool's transform and points back to the pool, which
 * lets RecycleActiveChild find active ones by walking the children.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
    readonly Stack<PooledObj> m_Stack = new Stack<PooledObj>();

    public int place;   //in pool group place
    public int countAll { get; private set; }
    /// <summary>
    /// Instances created minus those waiting on the stack; for example, 8 created with 3 stacked
    /// gives 5 active.
    /// </summary>
    public int countActive { get { return countAll - countInactive; } }
    public int countInactive { get { return m_Stack.Count; } }

    public PoolGroup pGroup;
    public PooledObj prefab;
    public string path;

    public void PreLoad(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            var element = CreateOneInstance();
            Release(element);
        }
    }

    private PooledObj CreateOneInstance()
    {
        var element = UnityEngine.Object.Instantiate(prefab);
        // An inactive clone is switched on here only when the prefab is flagged
        // scriptIsDynamicAdded; other clones keep the prefab's active state.
        if (prefab.scriptIsDynamicAdded && !element.gameObject.activeSelf)
        {
            element.gameObject.SetActive(true);
        }
        element.pool = this;
        element.transform.SetParent(transform, false);

        countAll ++;
        return element;
    }

    public PooledObj Get()
    {
        PooledObj element;
        if (m_Stack.Count == 0)
        {
            element = CreateOneInstance();
        }
        else
        {
            element = m_Stack.Pop();
            // Unity's overloaded equality makes a destroyed object compare equal to null, so such
            // an entry is dropped and the next one is tried. countAll is not lowered for it.
            if (element == null)
            {//they are destroyed from other places
                return Get();
            }
            element.Get();
        }
        return element;
    }

    public void Release(PooledObj element)
    {
        if (element == null)
        {
            MTDebug.LogError("pool you want to release is null");
            return;
        }
        // Stops the same instance from being pushed twice, which would let two later Get calls
        // return the same object.
        if (element.isInPool)
        {
            MTDebug.LogError("GameObject Pool Error. Trying to destroy object that is already released to pool(This means you released the same pooled object more than one time!):" + element.name);
            return;
        }

        if (element.gameObject == null)
        {
            MTDebug.LogError("pool gameobject you want to release is null:" + element.name);
            return;
        }
        if (element.transform == null)
        {
            MTDebug.LogError("pool transform you want to release is null:" + element.name);
            return;
        }

        element.gameObject.SetActive(false);
        element.transform.SetParent(transform, false);
        element.Release();
        m_Stack.Push(element);
    }

    /// <summary>
    /// recycle all active element of current object pool
    /// </summary>
    public void RecycleActiveChild()
    {
        foreach (Transform one in transform)
        {
            if (one.gameObject.activeSelf)
            {
                Release(one.GetComponent<PooledObj>());
            }
        }
    }

    /// <summary>
    /// 每个池子保留的对象数
    /// </summary>
    /// <param name="count"></param>
    public void CutOff(int count)
    {
        if (count <= 0)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        // Example: with 10 inactive instances, a count of 3 destroys 7 and leaves 3. Instances
        // that are out of the pool are never touched.
        int length = m_Stack.Count - count;
        if (length > 0)
        {
            for (int i = 0; i < length; ++i)
            {
                PooledObj element = m_Stack.Pop();
                if (element != null) UnityEngine.Object.Destroy(element.gameObject);
            }
        }
    }
}
