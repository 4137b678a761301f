/*
 * Map button for the event: clicking it opens the main panel, and its static Instance is what the
 * controller shows, hides and aims flying eggs at.
 */
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

public class EasterDayActivityEntry : MapButtonEntry
{
	public EasterDayActivityEntryEggCounter counter;
	public static EasterDayActivityEntry Instance { get; private set; }
	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		EventManager.RegisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);
	}
	/// <summary>
	/// On the event's close broadcast, drops the counter's pending delay entries before redrawing
	/// it.
	/// </summary>
	private void OnActivityClosed(ActivityType type)
	{
		if (type == ActivityType.EasterDay)
		{
			counter.ClearDelayValues();
			counter.UpdateProgressBar();
		}
	}
	public void OnDestroy()
	{
		EventManager.UnregisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);
	}
	public override void OnClick()
	{
		PopupPanelManager.Current.ShowEasterDayActivityMainUI(false);
	}
}
