/*
 * Shows or hides an NPC object and its text label together.
 */
using System;
using UnityEngine;

[Serializable]
public class NPCView
{
	public GameObject npc;
	public UITextLanguage text;
	
	public void SetActive(bool value)
	{
		npc.SetActive(value);
		text.gameObject.SetActive(value);
	}
	
}
