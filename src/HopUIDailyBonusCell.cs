/*
 * One day slot of the daily bonus view. SetState switches six child objects to one of three looks:
 * a closed box with the normal title; a selected background and title over a closed box; or an
 * open box with a check mark and the normal title. A value outside the enum leaves the objects
 * unchanged.
 */
using QuabeRex;
using UnityEngine;

public class HopUIDailyBonusCell : MonoBehaviour
{
	public GameObject bgSelected;
	public GameObject boxOpened;
	public GameObject boxClosed;
	public GameObject checkMark;
	public GameObject titleNormal;
	public GameObject titleSelected;

	public enum State { Closed = 0, CurrentDaySelected = 1, Opened = 2}

	private State _state;

	public void SetState(State state)
	{
		_state = state;
		switch (_state)
		{
			case State.Closed:
				bgSelected.SetActive(false);
				boxOpened.SetActive(false);
				boxClosed.SetActive(true);
				checkMark.SetActive(false);
				titleNormal.SetActive(true);
				titleSelected.SetActive(false);
				break;
			case State.CurrentDaySelected:
				bgSelected.SetActive(true);
				boxOpened.SetActive(false);
				boxClosed.SetActive(true);
				checkMark.SetActive(false);
				titleNormal.SetActive(false);
				titleSelected.SetActive(true);
				break;
			case State.Opened:
				bgSelected.SetActive(false);
				boxOpened.SetActive(true);
				boxClosed.SetActive(false);
				checkMark.SetActive(true);
				titleNormal.SetActive(true);
				titleSelected.SetActive(false);
				break;
		}
	}
}
