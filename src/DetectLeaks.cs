/*
 * Each GUI pass counts every object FindObjectsOfType returns for UnityEngine.Object, groups them
 * by runtime type name, and draws one blue label per type, most numerous first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour {

	private void OnGUI()
	{
		Object[] objs = FindObjectsOfType(typeof(Object));
		Dictionary<string, int> stats = new Dictionary<string, int>();
		foreach (var item in objs) {
			string subject = item.GetType().ToString();
			if (stats.ContainsKey(subject))
				stats[subject] += 1;
			else
				stats[subject] = 1;
		}
		
		List<KeyValuePair<string, int>> sorted = new List<KeyValuePair<string, int>>(stats);
		sorted.Sort((KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) => {
			// The arguments are reversed so the list sorts by count descending, e.g. 40 before 3.
			return nextPair.Value.CompareTo(firstPair.Value);
		});
		
		foreach (var item in sorted) {
			GUIStyle tmp = new GUIStyle (GUI.skin.label);
			tmp.normal.textColor = Color.blue;
			GUILayout.Label(item.Key + ": " + item.Value, tmp);
		}
	}
}
