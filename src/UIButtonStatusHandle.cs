using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that is enabled, disabled, or disabled with its loading view showing.
/// </summary>
public class UIButtonStatusHandle : MonoBehaviour
{
    public GameObject loadingView;

    public UIButtonStatus Status { get; private set; }

    public void SetStatus(UIButtonStatus status)
    {
        Status = status;
        Button button = GetComponent<Button>();
        if (button != null)
            button.interactable = status == UIButtonStatus.enable;
        if (loadingView != null)
            loadingView.SetActive(status == UIButtonStatus.loading);
    }
}
