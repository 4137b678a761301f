/*
 * Rating prompt that shows the cat's one-star pose and tracks 0 on show, 2 on close and 1 on
 * confirm or like. The positive answers hide the box, open the store through GameManager.GotoStore
 * and increase RateStatus.Times. DisLike hides the box and opens the rating transition popup
 * instead.
 */
using UnityEngine;
using Spine;
using QuabeRex;

public class EvaluationBox : PopupPanel
{
	public CharacterUISpine cat;

	protected override void OnShowEffectStart()
	{
		base.OnShowEffectStart();
		cat.UpdateView("C4_UI_Rating_OneStar", "still", false);
		Tracker.Instance.TrackEvaluation(0);
	}

	public override bool CanEscape()
	{
		if (!base.CanEscape())
		{
			return false;
		}

		OnClose();
		return true;
	}
	public void OnClose()
	{
		Tracker.Instance.TrackEvaluation(2);
		PopupPanelManager.Current.HideEvaluationBox(this);
	}
	public void OnConfirm()
	{
		Tracker.Instance.TrackEvaluation(1);
		PopupPanelManager.Current.HideEvaluationBox(this);
		GoToEvaluationPage();
		// Times grows only on a positive answer. Closing and disliking leave it unchanged.
		Singleton<GameManager>.Instance.User.RateStatus.Times++;
	}

	private void GoToEvaluationPage()
	{
		Singleton<GameManager>.Instance.GotoStore();
	}

	protected override void OnHideEffectDone()
	{
		base.OnHideEffectDone();
	}

	public void Like()
	{
		Tracker.Instance.TrackEvaluation(1);
		PopupPanelManager.Current.HideEvaluationBox(this);
		GoToEvaluationPage();
		Singleton<GameManager>.Instance.User.RateStatus.Times++;
	}

	public void DisLike()
	{
		PopupPanelManager.Current.HideEvaluationBox(this);
		PopupPanelManager.Current.ShowRatingTransistionPopup();
	}
}
