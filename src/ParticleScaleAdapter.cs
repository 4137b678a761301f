/*
 * On Start, computes one scale factor from the main camera. It applies that factor to this
 * transform and to the sizes, speeds, forces and widths of every child legacy emitter and
 * animator, Shuriken particle system and trail renderer.
 */
using UnityEngine;

public class ParticleScaleAdapter : MonoBehaviour
{
    void Start()
    {
        float scaleFactor = 1f;
        if (QuabeRex.Singleton<GameManager>.Instance.isLevelScene())
        {
            // In level scenes the factor is the orthographic size divided by 9.589852, so a size
            // of 4.794926 gives 0.5.
            scaleFactor = Camera.main.orthographicSize / 9.589852f;
        }

        var cameraAdapter = Camera.main.GetComponent<QuabeRex.CameraAdapter>();
        // A camera scale of 0 is skipped to avoid division by zero. A factor of 0.5 with a camera
        // scale of 2 gives 0.25.
        if (cameraAdapter != null && cameraAdapter.cameraScales() != 0)
            scaleFactor /= cameraAdapter.cameraScales();

        transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        ScaleLegacySystems(scaleFactor);
        ScaleShurikenSystems(scaleFactor);
        ScaleTrailRenderers(scaleFactor);
    }

    void ScaleShurikenSystems(float scaleFactor)
    {
        foreach (var system in GetComponentsInChildren<ParticleSystem>())
        {
            system.startSpeed *= scaleFactor;
            system.startSize *= scaleFactor;
            system.gravityModifier *= scaleFactor;
        }
    }

    void ScaleLegacySystems(float scaleFactor)
    {
        var emitters = GetComponentsInChildren<ParticleEmitter>();
        for (int i = 0; i < emitters.Length; i++)
        {
            var emitter = emitters[i];
            emitter.minSize *= scaleFactor;
            emitter.maxSize *= scaleFactor;
            emitter.worldVelocity *= scaleFactor;
            emitter.localVelocity *= scaleFactor;
            emitter.rndVelocity *= scaleFactor;
        }

        var animators = GetComponentsInChildren<ParticleAnimator>();
        for (int i = 0; i < animators.Length; i++)
        {
            var animator = animators[i];
            animator.force *= scaleFactor;
            animator.rndForce *= scaleFactor;
        }
    }

    void ScaleTrailRenderers(float scaleFactor)
    {
        foreach (var renderer in GetComponentsInChildren<TrailRenderer>())
        {
            renderer.startWidth *= scaleFactor;
            renderer.endWidth *= scaleFactor;
        }
    }
}
