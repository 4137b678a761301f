/*
 * Shows egg progress on the map entry as a bar and an "n/5" label, subtracting pending delay
 * entries so eggs still in flight are not counted yet. Shake replays a short animation and
 * redraws.
 */
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

public class EasterDayActivityEntryEggCounter : PropertyView<int>
{
	public ProgressBar progressBar;
	public Text text;
	public Animator animator;

	public static EasterDayActivityEntryEggCounter Instance { get; private set; }
	private bool _inited = false;
	public void Awake()
	{
		Instance = this;
		UpdateProgressBar();
		_inited = true;
	}
	private void Shake()
	{
		animator.SetBool("shake", false);
		animator.Play("New State");
		animator.SetBool("shake", true);
		// Cancelling first makes repeated shakes restart the 0.85 second reset instead of stacking
		// calls.
		CancelInvoke("OnShakeAnimFinish");
		Invoke("OnShakeAnimFinish", 0.85f);

		UpdateProgressBar();
	}
	private void OnShakeAnimFinish()
	{
		animator.SetBool("shake", false);
	}
	/// <summary>
	/// Example: 3 stored eggs with one pending +1 entry show 2. After Awake the bar tweens only
	/// when rising and jumps otherwise; it is zero while the event is closed.
	/// </summary>
	public void UpdateProgressBar()
	{
		int egg = 0;
		if (Singleton<ActivityManager>.Instance.GetActivityStatus(ActivityType.EasterDay) != ActivityStatus.Closed)
		{
			var userModel = Singleton<ActivityManager>.Instance.GetController(ActivityType.EasterDay).GetUserModel() as EasterDayActivityUserModel;
			egg = userModel.eggsCount;
			foreach (var value in DelayInfo)
			{
				if (!value.Check())
				{
					egg -= value.Value;
				}
			}
			if (_inited && progressBar.CurrValue < egg)
			{
				progressBar.SetValueTween(egg);
			}
			else
			{
				progressBar.SetValueImmedia(egg);
			}
		}
		else
		{
			progressBar.SetValueImmedia(0);
		}
		text.text = string.Format("<color=#009933>{0}</color>/{1}", egg, EasterDayActivityController.MAX_EGG);
	}
	public void UpdateView()
	{
		if (Singleton<ActivityManager>.Instance.GetActivityStatus(ActivityType.EasterDay) != ActivityStatus.Closed)
		{
			Shake();
		}
	}
}
