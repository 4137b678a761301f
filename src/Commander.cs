using System.Collections.Generic;

/// <summary>
/// Runs the engine's commands: each waits its delay (none: it starts when added), then starts and is
/// updated every frame until it is done. Commands added as second bombs wait until StartSecondBombCmds. Cells given a
/// receive delay are opened again when their time runs out.
/// </summary>
public class Commander
{
    class DelayedCommand
    {
        public BaseCommand command;
        public float delay;

        public DelayedCommand(BaseCommand command, float delay)
        {
            this.command = command;
            this.delay = delay;
        }
    }

    private List<DelayedCommand> _waiting = new List<DelayedCommand>();
    private List<BaseCommand> _running = new List<BaseCommand>();
    private List<DelayedCommand> _secondBombs = new List<DelayedCommand>();
    private Dictionary<CellModel, float> _cellRecvDelays = new Dictionary<CellModel, float>();

    public Commander()
    {
    }

    public bool isEmpty
    {
        get { return _waiting.Count == 0 && _running.Count == 0 && _cellRecvDelays.Count == 0; }
    }

    public void AddCommand(BaseCommand command, float delay, bool isSecondBomb)
    {
        if (command == null)
        {
            return;
        }
        var entry = new DelayedCommand(command, delay);
        if (isSecondBomb)
        {
            _secondBombs.Add(entry);
        }
        else if (delay <= 0)
        {
            // Starts at once: the engine reads what a match's start eliminated (side hits) right after adding it.
            _running.Add(command);
            command.Start();
        }
        else
        {
            _waiting.Add(entry);
        }
    }

    public bool StartSecondBombCmds()
    {
        if (_secondBombs.Count == 0)
        {
            return false;
        }
        _waiting.AddRange(_secondBombs);
        _secondBombs.Clear();
        return true;
    }

    /// <summary>
    /// A cell keeps the longest delay it was given.
    /// </summary>
    public void SetCellRecvDelayTime(CellModel cell, float delayTime)
    {
        if (cell == null)
        {
            return;
        }
        float current;
        if (!_cellRecvDelays.TryGetValue(cell, out current) || current < delayTime)
        {
            _cellRecvDelays[cell] = delayTime;
        }
    }

    public void Update(float deltaTime)
    {
        // Commands added while updating join the next frame's lists.
        var waiting = new List<DelayedCommand>(_waiting);
        _waiting.Clear();
        for (int i = 0; i < waiting.Count; i++)
        {
            var entry = waiting[i];
            entry.delay -= deltaTime;
            if (entry.delay <= 0)
            {
                _running.Add(entry.command);
                entry.command.Start();
            }
            else
            {
                _waiting.Add(entry);
            }
        }

        var running = new List<BaseCommand>(_running);
        for (int i = 0; i < running.Count; i++)
        {
            var command = running[i];
            if (!command.isDone)
            {
                command.Update(deltaTime);
            }
            if (command.isDone)
            {
                _running.Remove(command);
            }
        }

        if (_cellRecvDelays.Count > 0)
        {
            var cells = new List<CellModel>(_cellRecvDelays.Keys);
            for (int i = 0; i < cells.Count; i++)
            {
                CellModel cell = cells[i];
                float left = _cellRecvDelays[cell] - deltaTime;
                if (left <= 0)
                {
                    _cellRecvDelays.Remove(cell);
                    Engine.Instance.SetCellAllowReceive(cell);
                }
                else
                {
                    _cellRecvDelays[cell] = left;
                }
            }
        }
    }
}
