/*
 * The fade is a timed wait of FADE_TIME during which Update does nothing else. After it, Update
 * moves the shown fill toward the target at BAR_SPEED and then fires the finished handler once.
 * Show resets the bar and the handler, and Hide lets the object deactivate itself when its fade
 * ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen shown between scenes, with its progress. It fades in before onShown and
/// out before onHidden; the bar moves towards the progress set, and the finished handler runs
/// once the bar is full.
/// </summary>
public class LoadingTips : MonoBehaviour
{
    public const float FADE_TIME = 0.3f;
    // Bar fill per second.
    public const float BAR_SPEED = 2f;

    public static LoadingTips Instance { get; private set; }

    public Image progressBar;

    public bool isLoading { get; private set; }

    private float _progress;
    private float _shownProgress;
    private Action _onProgressFinished;
    private Action _onFaded;
    private float _fadeLeft;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void Update()
    {
        // While fading, the bar is frozen, so progress set during a fade only shows after it.
        if (_fadeLeft > 0f)
        {
            _fadeLeft -= Time.deltaTime;
            if (_fadeLeft <= 0f)
            {
                // The callback is cleared before it runs, so a Show or Hide that it calls can set
                // a new one.
                Action onFaded = _onFaded;
                _onFaded = null;
                // Only a Hide fade deactivates the object; a Show fade leaves it active.
                if (!isLoading)
                    gameObject.SetActive(false);
                if (onFaded != null)
                    onFaded();
            }
            return;
        }
        if (_shownProgress < _progress)
        {
            // At 60 fps, one frame adds about 0.033, so an empty bar fills in half a second.
            _shownProgress = Mathf.Min(_progress, _shownProgress + BAR_SPEED * Time.deltaTime);
            progressBar.fillAmount = _shownProgress;
        }
        // Fires once. Clearing it first lets the handler set another one.
        if (_shownProgress >= 1f && _onProgressFinished != null)
        {
            Action onFinished = _onProgressFinished;
            _onProgressFinished = null;
            onFinished();
        }
    }

    public void Show(bool fromScene, Action onShown)
    {
        isLoading = true;
        _progress = 0f;
        _shownProgress = 0f;
        progressBar.fillAmount = 0f;
        // Drops any finished handler left from an earlier load.
        _onProgressFinished = null;
        gameObject.SetActive(true);
        Fade(onShown);
    }

    public void Hide(Action onHidden)
    {
        isLoading = false;
        Fade(onHidden);
    }

    private void Fade(Action onFaded)
    {
        _onFaded = onFaded;
        _fadeLeft = FADE_TIME;
    }

    public void SetProgressFinished(Action onFinished)
    {
        // If the bar is already full, the handler runs on the next Update after any fade.
        _onProgressFinished = onFinished;
    }

    public void SetProgress(float progress)
    {
        // Out-of-range values are clamped, so 1.5 fills the bar and a negative value gives 0.
        _progress = Mathf.Clamp01(progress);
    }
}
