using UnityEngine;

/// <summary>
/// The out-of-moves offer: five more moves (here granted by a watched ad) and play goes on.
/// </summary>
public class AddFiveStep : MonoBehaviour
{
    public const int ADD_MOVES = 5;

    public void OnAdd5MovesAds()
    {
        LevelController lc = LevelController.Current;
        lc.levelLog.addFiveStep++;
        lc.level.moves += ADD_MOVES;
        lc.PlayStep = LevelPlayStep.Playing;
        gameObject.SetActive(false);
    }
}
