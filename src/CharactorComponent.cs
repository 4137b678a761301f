/*
 * Sorts a character renderer on the map and fades it along with the target renderer. Each
 * LateUpdate copies target's material alpha and uses the transparent shader loaded in Awake while
 * that alpha is below 1, or the renderer's original shader otherwise.
 */
using UnityEngine;
using QuabeRex;

[RequireComponent(typeof(Renderer))]
public class CharactorComponent : MapSortingOrderItem
{
	public Renderer target;
	private Renderer _renderer;
	private Shader _diffuseShader;
	private Shader _transformShader;
	public override Vector3 CheckPositon()
	{
		return transform.position;
	}
	public override void SetOrder(int order)
	{
		_renderer.sortingOrder = order;
	}

	private void Awake()
	{
		_renderer = gameObject.GetComponent<Renderer>();
		_diffuseShader = _renderer.material.shader;
		_transformShader = AssetBundleManager.Instance.LoadAsset<Shader>("Assets/Art/AbResources/Shader/Hop_Transparent.shader");
	}

	private void LateUpdate()
	{
		// An unset or inactive target leaves alpha at 0, so the character is drawn fully
		// transparent.
		float alpha = 0;
		if(target != null && target.gameObject.activeSelf)
		{
			alpha = target.material.color.a;
		}
		if(alpha < 1)
		{
			_renderer.material.shader = _transformShader;
		}
		else
		{
			_renderer.material.shader = _diffuseShader;
		}

		if(_renderer.material.shader == _transformShader)
		{
			Color color = _renderer.material.color;
			color.a = alpha;
			_renderer.material.color = color;
		}

		UpdateOrder();
	}
}
