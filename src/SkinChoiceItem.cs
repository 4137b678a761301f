using UnityEngine;

/// <summary>
/// One skin choice of the skin customize panel.
/// </summary>
public class SkinChoiceItem : MonoBehaviour
{
    public GameObject selectView;

    public int choiceIndex;
    public SkinItem skin;

    public void SetSelected(bool selected)
    {
        selectView.SetActive(selected);
    }

    public void OnClick()
    {
        SkinCustomizePanel.Current.MoveToSkin(choiceIndex);
    }
}
