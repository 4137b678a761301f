/*
 * Highlights a selected map object by pulsing the color of its child sprites and Spine skeletons,
 * and puts their colors back when the selection is cancelled. Selected and Cancel are the entry
 * points. Selecting captures the current colors as originals and sets beSelected. Update then
 * writes a shared grey-white tint every frame. Cancelling restores the captured colors, clears the
 * lists and disables the component.
 */
using UnityEngine;
using Spine.Unity;

public class MapObjectSeletedEffect : MonoBehaviour {
		SpriteRenderer[] spriteList;
		SkeletonAnimation[] spineList;
		System.Collections.Generic.Dictionary<SpriteRenderer, Color> SpritePrimitiveColor = new System.Collections.Generic.Dictionary<SpriteRenderer, Color> ();
		System.Collections.Generic.Dictionary<Spine.Unity.SkeletonAnimation, Color> SpinePrimitiveColor = new System.Collections.Generic.Dictionary<SkeletonAnimation, Color>();

		[Range(0f, 1f)]
		float Range = 0.1f;
		[Range(0f, 10f)]
		float Speed = 4;
		
		float time = 0f;
		public bool beSelected { get; private set; }

		void Start () {

		}
		
		void Update () {
				if (!beSelected) return;
				// With Range 0.1 each channel swings between 0.9 and 1.0, and time grows by Speed
				// radians per second. The three-argument Color sets alpha to 1.
				float val = 1 - (Mathf.Sin(time % (2 * Mathf.PI)) + 1) / 2 * Range;
				ChangeColor(new Color(val, val, val));
				time += Time.deltaTime * Speed;
		}

		public static void Selected(GameObject mapObject) {
				if (mapObject == null) return;

				var coloaration = mapObject.GetComponent<MapObjectSeletedEffect>();
				if (coloaration == null) {
						coloaration = mapObject.AddComponent<MapObjectSeletedEffect>();
				}
				else {
						// Restores the old colors before selected() records them again, so the
						// tint is never recorded as the original color.
						if (coloaration.beSelected) {
								coloaration.cancel();
						}
						coloaration.enabled = true;
				}

				coloaration.selected();
		}

		public static void Cancel(GameObject mapObject) {
				if (mapObject == null) return;
				var coloaration = mapObject.GetComponent<MapObjectSeletedEffect>();
				if (coloaration == null) return;
				
				coloaration.cancel();
				coloaration.enabled = false;
		}

		void selected() {
				// Renderers added after this call are neither tinted nor restored until the next
				// selection.
				spriteList = transform.GetComponentsInChildren<SpriteRenderer>();
				spineList = transform.GetComponentsInChildren<SkeletonAnimation>();

				SpritePrimitiveColor.Clear();
				for (int i = spriteList.Length - 1; i >= 0; --i) {
						SpritePrimitiveColor.Add(spriteList[i], spriteList[i].color);
				}

				SpinePrimitiveColor.Clear();
				for (int i=spineList.Length-1;i>= 0; --i) {
						var color  = spineList[i].skeleton.GetColor();
						SpinePrimitiveColor.Add(spineList[i], color);
				}

				time = 0;
				beSelected = true;
		}
		void cancel() {
				if (spriteList != null) {
						for (int i = spriteList.Length - 1; i >= 0; --i) {
								spriteList[i].color = SpritePrimitiveColor[spriteList[i]];
						};
				}

				if (spineList != null) {
						for (int i = spineList.Length - 1; i >= 0; --i) {
								var Saturation = SpinePrimitiveColor[spineList[i]];
								spineList[i].Skeleton.SetColor(Saturation);
						}
				}

				spriteList = null;
				spineList = null;		
				SpritePrimitiveColor.Clear();
				SpinePrimitiveColor.Clear();

				beSelected= false;
		}

		void ChangeColor(Color color) {
				for (int i = spriteList.Length - 1; i >= 0; --i) {
						spriteList[i].color = color;
				};
			
				for (int i=spineList.Length-1;i>= 0; --i) {
						spineList[i].Skeleton.SetColor(color);
				}
		}
}
