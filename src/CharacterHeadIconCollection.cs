using UnityEngine;

/// <summary>
/// Head icons of the characters by screen index, each with a locked variant.
/// </summary>
public class CharacterHeadIconCollection : MonoBehaviour
{
    public Sprite[] headIcons;
    public Sprite[] lockedHeadIcons;

    public Sprite GetHeadIcon(int screenIndex, bool isLocked)
    {
        Sprite[] icons = isLocked ? lockedHeadIcons : headIcons;
        if (icons == null || screenIndex < 0 || screenIndex >= icons.Length)
            return null;
        return icons[screenIndex];
    }
}
