/*
 * Spawns a color-specific bubble particle under the holder when a flying mob launches, then
 * destroys it half a second after the flight ends.
 */
using UnityEngine;

using QuabeRex.Actions;
using QuabeRex.Utils;

public class FlyMobAnimParticleController : MonoBehaviour
{
	public GameObject flyParticleHolder;
	float landDestoryDelay = 0.5f;
	
	public void OnShowFlyAnim(ElementColor color, float flyTimeLength)
    {
		// The prefab is chosen by the color's integer value appended to the path.
		GameObject particle = AssetUtility.InstantiatePrefab("Effects/Particle/fly_mob/FlyMob_bubble_" + (int)color, true, true, true);
		particle.transform.localPosition = Vector3.zero;
		
		var holder = flyParticleHolder.transform;
		holder.AddChild(particle.transform, false);
		
		particle.RunAction(new MTSequence(
			new MTDelayTime(flyTimeLength + landDestoryDelay),
			new MTDestroy(0f) ) );
    }
}
