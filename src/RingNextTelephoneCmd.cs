using System.Collections.Generic;

/// <summary>
/// The ringing telephone goes quiet and the next one in order (wrapping round) starts ringing.
/// Only the ringing telephone can be hit; the others are invincible. A telephone that died while
/// ringing leaves the order. The command ends when the ring has started (0.5 s).
/// </summary>
public class RingNextTelephoneCmd : BaseCommand
{
    private const float RING_TIME = 0.5f;

    private float _timeCount;

    public RingNextTelephoneCmd()
        : base()
    {
    }

    public override void Start()
    {
        base.Start();
        Grid grid = LevelController.Current.currGridView;
        GridModel model = grid.model;
        LinkedListNode<ElementModel> current = model.telephoneCurrent;
        LinkedListNode<ElementModel> next = current != null ? current.Next : null;
        if (next == null)
        {
            next = model.telephoneSorted.First;
        }

        if (current != null)
        {
            ElementModel old = current.Value;
            if (old.isDead)
            {
                if (next == current)
                {
                    next = null;
                }
                model.telephoneSorted.Remove(current);
            }
            else
            {
                old.isInvincible = true;
                ElementTelephone oldView = grid.GetElement(old) as ElementTelephone;
                if (oldView != null)
                {
                    oldView.RingOff();
                }
            }
        }

        model.telephoneCurrent = next;
        if (next != null)
        {
            next.Value.isInvincible = false;
            ElementTelephone view = grid.GetElement(next.Value) as ElementTelephone;
            if (view != null)
            {
                view.BeginRing();
            }
            SoundManager.Instance.PlaySoundTelephone(SoundManager.TelephoneSoundType.Ring, 0.2f);
        }
        _timeCount = 0;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        if (_timeCount >= RING_TIME)
        {
            Done();
        }
    }
}
