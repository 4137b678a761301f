/*
 * Marks its id as completed for the user when TutorialManager sees its completion event.
 */
using UnityEngine;
using QuabeRex;

public class TutorialId : ConditionListener
{
	public int id;
    public TutorialManagerEventInfo completeEventInfo;

    public void TryComplete()
    {
        GameManager.Instance.User.AddCompletedTutorialId( id );
    }
}
