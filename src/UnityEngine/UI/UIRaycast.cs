/*
 * A graphic with an empty mesh: it draws nothing but can still be hit by UI raycasts.
 */
using UnityEngine.UI;
namespace UnityEngine.UI
{
	[AddComponentMenu("UI/UIRaycast")]
	public class UIRaycast : MaskableGraphic
	{
		protected UIRaycast()
		{
			useLegacyMeshGeneration = false;
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}
	}
}
