/*
 * Starts a cutscene, a tutorial or both when TutorialManager matches its event and the user meets
 * the inherited conditions; TryTrigger reports whether it fired.
 */
using UnityEngine;
using QuabeRex;

public class TutorialTrigger : ConditionListener 
{
    public TutorialManagerEventInfo triggerEventInfo;

    public string triggerCutsceneId;
    public string triggerTutorialName;

    public bool CanTrigger()
    {
        return IsSatisfy(GameManager.Instance.User);
    }

    public void Trigger()
    {
        //0剧情id
        if (!string.IsNullOrEmpty(triggerCutsceneId))
        {
            // When both fields are set, the cutscene starts first.
            CutsceneManager.Current.Play(triggerCutsceneId, CutsceneStartType.Tutor, true);
        }

        //1新手编号
        if (!string.IsNullOrEmpty(triggerTutorialName))
        {
            TutorialManager.Current.Play(triggerTutorialName);
        }
    }

    public bool TryTrigger()
    {
        if (CanTrigger())
        {
            Trigger();
            return true;
        }
        return false;
    }
}
