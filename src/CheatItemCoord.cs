/*
 * Builds a grid of cloned Text labels, each reading "column:row", placed by fixed gaps from the
 * bottom-left of root and stored in array[row, column]; the prototype is hidden once the cloning
 * is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatItemCoord : MonoBehaviour {

	public RectTransform root;
	public Text prototype;
	public Text[,] array;
	// Use this for initialization
	void Awake () {
		
	}
	
	public void Init (float rGap, float cGap, int rCount, int cCount) {

		array = new Text[rCount, cCount];
		for (int r = 0; r < rCount; ++r)
		{
			for (int c = 0; c < cCount; ++c)
			{
				var text = Instantiate(prototype).GetComponent<Text>();
				text.text = c + ":" + r;
				RectTransform rect = text.GetComponent<RectTransform>();

				rect.SetParent(root);
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = Vector2.zero;
				// Zero anchors put the origin at root's bottom-left, so cGap 50 and rGap 40 place
				// "3:2" at (150, 80).
				rect.anchoredPosition3D = new Vector3(c * cGap, r * rGap, -10);

				array[r, c] = text;
			}
		}

		prototype.gameObject.SetActive(false);
	}
}
