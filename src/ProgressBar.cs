/*
 * Drives a UI Image fill, and an optional text label, from a value clamped between minValue and
 * maxValue. Callers either jump to a value with SetValueImmedia or set a target with
 * SetValueTween, which Update then approaches frame by frame, firing the tween callback on
 * arrival. Every write goes through the CurrValue setter, which also fires finishedCallback when
 * the value rises to the maximum.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Utils;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image fillImage;
    [SerializeField]
    private Text progressText;
    private float currValue = 0.0f;
    public float minValue = 0.0f;
    public float maxValue = 1.0f;
    [SerializeField]
    private float progressStep = 0.05f;
    [SerializeField]
    private float progressSpeed = 30.0f;
    public ProgressType progressType;
    public Action finishedCallback;
    private Action onTweenCompleted;
    private float progressRate;

    void Awake() {

        // Runs the setter on the initial value so the fill and label match it before the first
        // frame.
        this.CurrValue = this.currValue;
    }

    public float CurrValue
    {
        get 
        {
            return this.currValue;
        }
        set
        {
            // Only a rise that reaches the maximum counts: with currValue 0.9 and maxValue 1,
            // setting 1.2 fires and stores 1, while setting 1 again later does not fire.
            var finished = currValue < value && value >= maxValue;

            this.currValue = Mathf.Clamp(value, minValue, maxValue);
            this.fillImage.fillAmount = this.progress;
            if (this.progressText != null)
            {
                this.progressText.text = this.progress.ProgressString();
            }

            if (finished)
            {
                InvokeFinished();
            }
        }
    }

    public float progress 
    {
        get
        {
            return (this.currValue - this.minValue) / (this.maxValue - this.minValue);
        }
    }

    void Update()
    {
        if (this.CurrValue < this.progressRate)
        {
            // Continues moves progressSpeed units per second; any other type moves a fixed
            // progressStep per frame.
            var step = this.progressType == ProgressType.Continues ? this.progressSpeed * Time.deltaTime : this.progressStep;
            this.CurrValue = Mathf.Min(this.CurrValue + step, this.progressRate);
            if (this.currValue == this.progressRate && this.onTweenCompleted != null)
            {
                this.onTweenCompleted();
            }
        }
    }

    public void SetValueTween(float per, Action onTweenCompleted = null)
    {
        this.progressRate = Mathf.Min(per, this.maxValue);
        if (this.CurrValue >= this.progressRate)
        {
            if (onTweenCompleted != null)
            {
                onTweenCompleted();
            }
        }
        else
        {
            this.onTweenCompleted = onTweenCompleted;
        }
    }

    public void SetValueImmedia(float per)
    {
        this.progressRate = Mathf.Min(per, this.maxValue);
        this.CurrValue = per;
    }

    private void InvokeFinished()
    {
        if (finishedCallback != null)
        {
            finishedCallback();
        }
    }
}
