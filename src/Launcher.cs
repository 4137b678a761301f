using UnityEngine;

public class Launcher : MonoBehaviour
{
	public static bool active;

	void OnEnable()
	{
		active = true;
	}

	void OnDisable()
	{
		active = false;
	}
}
