using UnityEngine;
using QuabeRex.Actions;

/// <summary>
/// The countdown number drawn on an alarm clock.
/// </summary>
public class AlarmClockNumber : MonoBehaviour
{
    public TextMesh numberText;

    public int Number { get; private set; }

    public void InitNumber(int number)
    {
        Number = number;
        numberText.text = number.ToString();
        gameObject.SetActive(true);
    }

    public void Hide(float delay)
    {
        if (delay <= 0f)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.RunActions(new MTDelayTime(delay), new MTCallFunc(() => gameObject.SetActive(false)));
    }

    /// <summary>
    /// Masks the number to the board like the clock it sits on.
    /// </summary>
    public void PrepareForMask()
    {
        if (LevelController.Current != null && LevelController.Current.gridMask != null)
            LevelController.Current.gridMask.MaskGameObject(gameObject);
    }
}
