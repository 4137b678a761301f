/*
 * Hides seasonal eggs at points that are the direct children of this object, choosing 4 easy
 * points (names containing "_e_") and 3 hard ones at random. The chosen set and which eggs have
 * been found are stored in PlayerPrefs. Awake collects and hides the points and then restores the
 * saved set, and HitEgg raycasts a screen point to collect an egg. The saved text lists child
 * indices joined by '|', and a trailing '_' marks a found egg: "3|7_|12".
 */
using UnityEngine;
using System.Collections.Generic;

public class MapEggManager : MonoBehaviour
{
	public static MapEggManager instance;
	
	private GameObject[] EggPoints;
	private const string prefsKey = "MapEggManager_map_egg_current_points";
	private Dictionary<GameObject, bool> CurrentEggPoints;
	private int totalEasyEggCount = 4;
	private int totalHardEggCount = 3;
	
	void Awake ()
	{
		instance = this;
		CurrentEggPoints = new Dictionary<GameObject, bool>();
		
		var count = this.transform.childCount;
		EggPoints = new GameObject[count];
		
		for (int i = 0; i < count; i++) 
		{
			EggPoints[i] = this.transform.GetChild(i).gameObject;
			EggPoints[i].SetActive(false);
		}
		
		// The restored indices refer to child order, so reordering the children maps saved eggs to
		// other points.
		Deserialize();
	}
	
	void Start ()
	{
	}
	
	void OnDestroy ()
	{
		instance = null;
	}
	
	public void HitEgg(Vector3 pos)
	{
		var ray = Camera.main.ScreenPointToRay(pos);
		foreach (var hit in Physics.RaycastAll(ray, 500))
		{
			foreach (var key in CurrentEggPoints.Keys)
			{
				// The egg must be the collider's direct parent, and only the first unfound match
				// is collected.
				if (hit.collider.transform.parent == null)
				{
					continue;
				}
				if (key == hit.collider.transform.parent.gameObject && CurrentEggPoints[key])
				{
					CurrentEggPoints[key] = false;
					
					key.gameObject.SetActive(false);
					Serialize();
					
					// Reads the third '_'-separated part of the name, so point names need at least
					// three parts.
					var type = key.name.Split('_')[2];
					var screenPos = Camera.main.WorldToScreenPoint(key.transform.position);
					QuabeRex.EventManager.ExecuteEvent("EasterDayActivityController.FoundAnEggInMapEvent", screenPos, type);
					return;
				}
			}
		}
	}
	
	public void Refresh()
	{
		foreach (var key in CurrentEggPoints.Keys)
		{
			if (CurrentEggPoints[key]) key.SetActive(false);
		}
		CurrentEggPoints.Clear();
		
		var hardPoints = new List<GameObject>();
		var easyPoints = new List<GameObject>();
		
		// With the saved text "3|7_|12", indices 3 and 12 (still unfound) are skipped, while the
		// found index 7 does not match and stays eligible.
		var initVal = PlayerPrefs.GetString(prefsKey, string.Empty);
		string[] initPointsArray = initVal.Split('|');
		
		for (int i = 0; i < EggPoints.Length; i++)
		{
			var match = false;
			for (int j = 0; j < initPointsArray.Length; j++)
			{
				if (initPointsArray[j] == i.ToString())
				{
					match = true;
					continue;
				}
			}
			if (match) continue;
			
			var name = EggPoints[i].gameObject.name;
			if (name.Contains("_e_"))
			{
				easyPoints.Add(EggPoints[i]);
			}
			else
			{
				hardPoints.Add(EggPoints[i]);
			}
		}
		
		// When either pool is too small, the method returns with the set left empty and nothing
		// saved.
		if (easyPoints.Count < totalEasyEggCount) 
		{
			MTDebug.LogError("map egg ESAY point 数量太少");
			return;
		}
		if (hardPoints.Count < totalHardEggCount) 
		{
			MTDebug.LogError("map egg HARD point 数量太少");
			return;
		}
		
		for (int i = 0; i < totalEasyEggCount; i++)
		{
			// Taking each pick out of its pool keeps the picks distinct.
			var idx = Random.Range(0, easyPoints.Count);
			CurrentEggPoints.Add(easyPoints[idx], true);
			easyPoints.RemoveAt(idx);
		}
		
		for (int i = 0; i < totalHardEggCount; i++)
		{
			var idx = Random.Range(0, hardPoints.Count);
			CurrentEggPoints.Add(hardPoints[idx], true);
			hardPoints.RemoveAt(idx);
		}
		
		Serialize();
	}
	
	public void ShowEggs()
	{
		foreach (var item in CurrentEggPoints.Keys)
		{
			item.gameObject.SetActive(CurrentEggPoints[item]);
		}
	}
	
	public void HideEggs()
	{
		foreach (var item in CurrentEggPoints.Keys)
		{
			item.gameObject.SetActive(false);
		}
	}
	
	private void Deserialize()
	{
		CurrentEggPoints.Clear();
		var s = PlayerPrefs.GetString(prefsKey, string.Empty);
		if (string.IsNullOrEmpty(s)) return;
		
		var parts = s.Split('|');
		for (int i = 0; i < parts.Length; i++)
		{
			// An entry containing '_' means found and is restored as false.
			var stat = parts[i].Contains("_") ? false : true;
			var idx = int.Parse(parts[i].Replace("_", string.Empty));
			CurrentEggPoints.Add(EggPoints[idx], stat);
		}
	}
	
	private void Serialize()
	{
		var s = string.Empty;
		foreach (var item in CurrentEggPoints.Keys)
		{
			for (int i = 0; i < EggPoints.Length; i++)
			{
				if (EggPoints[i] == item)
				{
					s += i + (CurrentEggPoints[item] ? "|" : "_|");
					break;
				}
			}
		}
		PlayerPrefs.SetString(prefsKey, s.Substring(0, s.Length - 1));
	}
	
	/// <summary>
	/// Only the stored key is removed; the set in memory is unchanged.
	/// </summary>
	public void Reset()
	{
		PlayerPrefs.DeleteKey(prefsKey);
	}
}
