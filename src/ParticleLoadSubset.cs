/*
 * On Awake, instantiates the prefab at _subPath and parents it at local origin under _parentTrans,
 * or under this object when none is set.
 */
using UnityEngine;

public class ParticleLoadSubset : MonoBehaviour
{
    [Header("子粒子的路径")]
    public string _subPath;

    [Header("子粒子的父节点(可以空)")]
    public Transform _parentTrans;

    void Awake()
    {
        var subGo = AssetUtility.InstantiatePrefab(_subPath, true, true, true);
        if (subGo == null)
        {
            MTDebug.LogError("Subparticle is null.");
            return;
        }

        if (_parentTrans == null)
        {
            _parentTrans = this.transform;
        }
        // Passing false keeps the child's local values instead of preserving its world position.
        subGo.transform.SetParent(_parentTrans, false);
        subGo.transform.localPosition = Vector3.zero;

    }
}
