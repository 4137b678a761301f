/*
 * Calls SwitchState on every curtain view when the command starts. It then adds up frame time in
 * Update and finishes once more than one second has passed.
 */
using System.Collections.Generic;

public class CurtainSwitchCmd : BaseCommand
{
    Dictionary<CurtainModel, CurtainView> _curtains;
    float _passedTime;

    public CurtainSwitchCmd(Dictionary<CurtainModel, CurtainView> curtains)
        :base()
    {
        _curtains = curtains;
    }

    public override void Start()
    {
        base.Start();
        foreach (var curtain in _curtains.Values)
        {
            curtain.SwitchState();
        }
        _passedTime = 0;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (_isDone)
        {
            return;
        }
        _passedTime += deltaTime;
        // A strict comparison means the command ends on the first frame where the total goes past
        // 1, not on the frame where it reaches exactly 1.
        if(_passedTime > 1)
        {
            Done();
        }
    }
    
}
