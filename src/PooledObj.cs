/*
 * Component carried by each pooled instance: it records its owning pool, place bits and load
 * source, and caches its Spine animations and particle systems so Get can re-enable and replay
 * them when the instance is handed out, while Release hides it. UpdateCache must run before Get,
 * since Get loops over the cached arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class PooledObj : MonoBehaviour
{
    [HideInInspector]
    public PoolObjectResource resource;
    /// <summary>
    /// The manager compares this bitwise against PoolPlace values when scenes change.
    /// </summary>
    public int place;
    public GameObjectPool pool;
    public SkeletonAnimation[] cachedSpineAnim = null;
    public ParticleSystem[] cachedParticles = null;
    [HideInInspector]
    public bool isInPool;
    [HideInInspector]
    public bool scriptIsDynamicAdded;

    /// <summary>
    /// Children released along with this object by the manager's Release, which empties the stack
    /// afterwards.
    /// </summary>
    public Stack<PooledObj> childPooledObj = new Stack<PooledObj>();

    public virtual void Get()
    {
        // Spine components are enabled before activation, and particles replay after it.
        SetAnimationsState(true);
        this.gameObject.SetActive(true);
        PlayParticles();
        this.isInPool = false;
    }

    public virtual void Release()
    {
        this.gameObject.SetActive(false);
        this.isInPool = true;

    }

    public void PlayParticles()
    {
        foreach (var ps in this.cachedParticles)
        {
            ps.Play();
            var emission = ps.emission;
            emission.enabled = true;
        }
    }

    public void PlayAnimations()
    {

        foreach (var spineAni in this.cachedSpineAnim)
        {
        }
    }

    public void SetAnimationsState(bool enable)
    {
        foreach (var spineAni in cachedSpineAnim)
            spineAni.enabled = enable;
    }

    public void UpdateCache()
    {
        cachedSpineAnim = GetComponentsInChildren<SkeletonAnimation>();
        cachedParticles = GetComponentsInChildren<ParticleSystem>();
    }
}
