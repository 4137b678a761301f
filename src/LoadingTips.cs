using System;
using UnityEngine;

/// <summary>
/// The loading screen shown between scenes, with its progress.
/// </summary>
public class LoadingTips : MonoBehaviour
{
    public static LoadingTips Instance { get; private set; }

    public bool isLoading { get; private set; }

    private float _progress;
    private Action _onProgressFinished;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void Show(bool fromScene, Action onShown)
    {
        isLoading = true;
        _progress = 0f;
        gameObject.SetActive(true);
        if (onShown != null)
            onShown();
    }

    public void Hide(Action onHidden)
    {
        isLoading = false;
        gameObject.SetActive(false);
        if (onHidden != null)
            onHidden();
    }

    public void SetProgressFinished(Action onFinished)
    {
        _onProgressFinished = onFinished;
    }

    /// <summary>
    /// Reaching 1 calls the finished handler once.
    /// </summary>
    public void SetProgress(float progress)
    {
        _progress = Mathf.Clamp01(progress);
        if (_progress >= 1f && _onProgressFinished != null)
        {
            Action onFinished = _onProgressFinished;
            _onProgressFinished = null;
            onFinished();
        }
    }
}
