/*
 * Toggles the normal and bonus level-button decorations to match the controller's in-level status,
 * which needs the opening cutscene finished. Awake applies it once, and the controller calls
 * UpdateView again when status changes.
 */
using QuabeRex;
using UnityEngine;

public class EasterDayActivityLvBtnDeco : MonoBehaviour
{
	public static EasterDayActivityLvBtnDeco Instance { get; private set; }

	public GameObject normalLvBtnDeco;
	public GameObject bonusLvBtnDeco;
	public void Awake()
	{
		Instance = this;
		UpdateView();
	}
	public void UpdateView()
	{
		// A missing controller hides both decorations.
		EasterDayActivityController controller = Singleton<ActivityManager>.Instance.GetController(ActivityType.EasterDay) as EasterDayActivityController;
		if (controller != null && controller.GetActivityStatusInLevel() == ActivityStatus.Started)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void Show()
	{
		if (normalLvBtnDeco != null)
		{
			normalLvBtnDeco.SetActive(true);
		}
		if (bonusLvBtnDeco != null)
		{
			bonusLvBtnDeco.SetActive(true);
		}
	}

	private void Hide()
	{
		if (normalLvBtnDeco != null)
		{
			normalLvBtnDeco.SetActive(false);
		}
		if (bonusLvBtnDeco != null)
		{
			bonusLvBtnDeco.SetActive(false);
		}
	}
}
