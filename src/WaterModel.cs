/// <summary>
/// Holds an integer water level and an offset. SetWaterOffset adds to the offset, so calls
/// accumulate (0, then +3, then +2 gives 5). ResetWaterOffset and SetWaterLevel overwrite their
/// values.
/// </summary>
public class WaterModel
{
    private int _currentLevel;      // 水的位置
    private int _offset;            // 水需要偏移的位置

    public WaterModel()
    {
        _currentLevel = 0;  // 默认为0
        _offset = 0;
    }

    public int CurrentWaterLevel
    {
        get
        {
            return _currentLevel;
        }
    }

    public int WaterOffset
    {
        get
        {
            return _offset;
        }
    }

    public void SetWaterOffset(int value)
    {
        _offset += value;
    }

    public void ResetWaterOffset(int value)
    {
        _offset = value;
    }

    public void SetWaterLevel(int value)
    {
        _currentLevel = value;
    }
}
