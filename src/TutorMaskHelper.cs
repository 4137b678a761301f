/*
 * Drives the tutorial mask. It gives the main mask image its material, shows a faded-in overlay
 * over the moves or targets panel, and passes grid highlight positions to the level controller's
 * gridMaskForUseProp. unmaskedObj records which panel overlay is showing and returns to Other on
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorMaskHelper : MonoBehaviour
{	
	public Material maskMaterial;
	public Material maskedMaterial;
	public GameObject maskedMain;
	public GameObject maskMoves;
	public GameObject maskTargets;

	public TOTUR_UNMASKED_OBJECT unmaskedObj = TOTUR_UNMASKED_OBJECT.Other;
	
	/// <summary>
	/// Assigns the masked material to the main image, then hides both overlays.
	/// </summary>
	void Start () 
	{
		//Set shader to UI
		SetMask(maskedMain, maskedMaterial);
		ResetUIMask();
	}

	public void ResetUIMask()
	{
		maskMoves.SetActive(false);
		maskTargets.SetActive(false);
		unmaskedObj = TOTUR_UNMASKED_OBJECT.Other;
	}
	
	private void SetMask(GameObject obj, Material mat)
	{
		Image maskImage = obj.GetComponent<Image>();
		maskImage.material = mat;
	}

	public void ClearMaskHolder()
	{
		LevelController.Current.gridMaskForUseProp.Hide();
	}
	
	public void CreateMaskHoles(List<GridPosition> highlightPoses)
	{
		LevelController.Current.gridMaskForUseProp.Show(highlightPoses);
	}
	
	/// <summary>
	/// Hides both overlays first so at most one shows. For other types both stay hidden and
	/// unmaskedObj keeps its value. Alpha is set to 1 before the fade starts.
	/// </summary>
	public void CreateMaskEllipseHole(GameObject centreObj, TOTUR_UNMASKED_OBJECT objType)
	{
		maskMoves.SetActive(false);
		maskTargets.SetActive(false);
		
		switch(objType)
		{
			case TOTUR_UNMASKED_OBJECT.Moves:
				unmaskedObj = TOTUR_UNMASKED_OBJECT.Moves;

				maskMoves.SetActive(true);
				ImageFade fadeMove = maskMoves.GetComponent<ImageFade>();
				if(fadeMove != null)
				{
					fadeMove.AlpValue = 1;
					fadeMove.FadeInAnim(null, true);
				}
				break;			
			case TOTUR_UNMASKED_OBJECT.Targets:
				unmaskedObj = TOTUR_UNMASKED_OBJECT.Targets;

				maskTargets.SetActive(true);
				ImageFade fadeTarget = maskTargets.GetComponent<ImageFade>();
				if(fadeTarget != null)
				{
					fadeTarget.AlpValue = 1;
					fadeTarget.FadeInAnim(null, true);
				}
				break;
		}
	}
	
	/// <summary>
	/// Maps a grid cell to world space with col as local x and row as local y; the Vector2 drops
	/// the z result.
	/// </summary>
	private Vector2 GetCellWorldPos(int row, int col)
	{
		Transform gridTrans = LevelController.Current.currGridView.transform;
		return gridTrans.TransformPoint(col,row,0);
	}

	/// <summary>
	/// Does nothing when maskedMain or its ImageFade is missing.
	/// </summary>
	public void SetMaskedMainAlpha(float alpha)
	{
		if (maskedMain != null)
		{
			var fade = maskedMain.GetComponent<ImageFade>();
			if (fade != null)
			{
				fade.AlpValue = alpha;
				fade.FadeInAnim(null, true);
			}
		}
	}
}
