/*
 * Shows a mailbox badge when there is mail, mail is unlocked, MailManager reports a new day, and
 * the environment status is Normal. The check reruns on mail updates, day changes and status
 * changes. Opening the mailbox hides the badge, and a click opens the mailbox UI.
 */
using UnityEngine;

public class MapMailBoxTips : MonoBehaviour
{

	[SerializeField]
	private GameObject _content;

	void Awake()
	{
		// Every registration here has a matching unregistration in OnDestroy with the same
		// handler.
		QuabeRex.EventManager.RegisterEvent("MailUpdateEvent", CheckMailCount);
		QuabeRex.EventManager.RegisterEvent("MailBoxOpenEvent", MailBoxOpenHandle);
		QuabeRex.EventManager.RegisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);

		QuabeRex.EventManager.RegisterEvent(TimeManager.LocalCrossDayEvent, CheckMailCount);

		EventTriggerListener evt = EventTriggerListener.Get(this.gameObject);
		evt.onClick += OnClick;
	}




	void OnDestroy()
	{
		QuabeRex.EventManager.UnregisterEvent("MailUpdateEvent", CheckMailCount);
		QuabeRex.EventManager.UnregisterEvent("MailBoxOpenEvent", MailBoxOpenHandle);
		QuabeRex.EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
		QuabeRex.EventManager.UnregisterEvent(TimeManager.LocalCrossDayEvent, CheckMailCount);
	}

	void CheckMailCount()
	{
		SetMailCount(MailManager.current.MailCount);
	}

	void MailBoxOpenHandle()
	{
		if (null != _content)
		{
			_content.SetActive(false);
		}
	}
	private void OnHopEnvStatusChanged(HopEnvStatus curState)
	{
		// Any status other than Normal hides the badge; returning to Normal runs the full check
		// again.
		if (curState == HopEnvStatus.Normal)
		{
			CheckMailCount();
		}
		else
		{
			_content.SetActive(false);
		}
	}
	void SetMailCount(int count)
	{
		if (null != _content)
		{
			_content.SetActive(count > 0 && MailManager.current.IsUnLock() && MailManager.current.IsNewDay() && HopEnvController.Current.Status == HopEnvStatus.Normal);
		}
	}

	public void OnClick(GameObject obj)
	{
		MailManager.current.ShowMailBoxUI();
	}

}
