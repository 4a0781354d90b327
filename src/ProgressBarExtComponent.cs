/*
 * Drives a filled UISprite and an optional time label from a value mapped into a [min, max] range,
 * with an optional inverted fill. SetProgress stores the raw value, turns it into a 0–1 fill
 * fraction and, when asked, writes the value as a time string. SpeedUp picks one of four flag
 * combinations. It then runs a coroutine that either counts the value down to zero or animates the
 * bar alone over a short span, and finally raises SpeedUpFinished. Initialize sets the range and
 * the inversion used by every later call. Without it, the range stays 0–60 and the fill is not
 * inverted.
 */
using System;
using UnityEngine;
using System.Collections;
using CustomLogger;

public class ProgressBarExtComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel  LeftTimeLabel;
    [SerializeField]
    private UISprite FillBar;

    private float _leftValue;
    private float _rightValue = 60;
    private float _progress;
	private float _fillAmount;

    private bool _invertFill;

    public event Action<bool> SpeedUpFinished;

    public float Progress {
        get {
            return _progress;
        }
    }

    private bool _speedUpFromStart;
    private bool _speedUpUpdateLabel;
    private bool _speedUpUpdateValue;

    void Start() {
        if (LeftTimeLabel == null) {
            DebugLogger.Error(this, "FillBar field is not set! Please set it in Object Inspector!", LogColor.Red);
        }

        if (FillBar == null) {
            DebugLogger.Error(this, "FillBar field is not set! Please set it in Object Inspector!", LogColor.Red);
        }
    }

    public void Initialize(float start, float min, float max, bool invert, bool updateLabel, bool visibleLabel = true) {

        _leftValue = min;
        _rightValue = max;
        _invertFill = invert;

        SetProgress(start, _leftValue, _rightValue, updateLabel);
		// Visibility is applied after SetProgress, so a hidden label can still get new text when
		// updateLabel is true.
		LeftTimeLabel.enabled = visibleLabel;
    }

    public void SetProgress(float value, bool updateLabel) {
        SetProgress(value, _leftValue, _rightValue, updateLabel);
    }

    private void SetProgress(float value, float leftValue, float rightValue, bool updateLabel) {
        _progress = value;
        
        	
		// Linear map into the range. With min 0, max 60 and value 45, the result is 1 - (60 - 45)
		// / 60 = 0.75. Values outside [min, max] give fractions outside 0–1.
		_fillAmount = 1 - (rightValue - _progress) / (rightValue - leftValue);
		if (_invertFill)
		{
			FillBar.fillAmount = 1 - _fillAmount;
		}
		else
		{
			FillBar.fillAmount = _fillAmount;
        }

        if (updateLabel) {
            // The label shows the raw value, truncated to int, and not the fill fraction.
            LeftTimeLabel.text = TimeConverter.timeToString((int)_progress);
        }
    }

	
    public void SpeedUp(SpeedUpType speedUpType = SpeedUpType.FromStartWithoutUpdate) {
        switch (speedUpType) {
            case SpeedUpType.FromStartWithoutUpdate:
                    _speedUpFromStart = true;
                    _speedUpUpdateLabel = false;
                    _speedUpUpdateValue = false;
                break;
            case SpeedUpType.FromCurrentPosWithoutUpdate:
                    _speedUpFromStart = false;
                    _speedUpUpdateLabel = false;
                    _speedUpUpdateValue = false;
                break;
            case SpeedUpType.FromCurrentPosUpdateValue:
                    _speedUpFromStart = false;
                    _speedUpUpdateLabel = false;
                    _speedUpUpdateValue = true;
                break;
            case SpeedUpType.FromCurrentPosUpdateValueAndLabel:
                    _speedUpFromStart = false;
                    _speedUpUpdateLabel = true;
                    _speedUpUpdateValue = true;
                break;

            default:
                break;
        }

        StartCoroutine(SpeedUpCoro());
    }

    IEnumerator SpeedUpCoro() {

        // Every animation span is scaled against this 0.4-second maximum.
        float maxTimeToWait = 0.4f;
        float currentProgress = _progress;
		float currentFilledAmount;
		if (_speedUpFromStart)
		{
			// From start, _leftValue stands in for the fill fraction, so with min 0 the later
			// spans use 0.
			currentFilledAmount = _leftValue;
		}
		else
		{
			currentFilledAmount = _fillAmount;
		}
		
        if (_speedUpUpdateValue) {

            // The countdown subtracts (_rightValue - currentFilledAmount) / timeToWait per second
            // until _progress reaches 0. A fill of 0 makes timeToWait 0, so the value drops to 0
            // on the first frame.
            float timeToWait = maxTimeToWait * currentFilledAmount;

            while (_progress > 0) {

                float deltaValue = (_rightValue - currentFilledAmount)/timeToWait*Time.deltaTime;

                // The upper bound is the current value, so the value can only fall, and the lower
                // bound stops it at 0.
                currentProgress = Mathf.Clamp(currentProgress - deltaValue, 0, currentProgress);
                SetProgress(currentProgress, _speedUpUpdateLabel);
                yield return null;
            }
        }
        else {
		float timeToWait;
            if (_speedUpFromStart) {
                // From start, the span is 0.4 × (1 - _leftValue), which is the full 0.4 s when min
                // is 0. From the current position it is 0.4 × fill, so a fill of 0.25 gives 0.1 s.
                timeToWait = maxTimeToWait - maxTimeToWait * currentFilledAmount;
            }
            else {
                timeToWait = maxTimeToWait * currentFilledAmount;
            }

            while (timeToWait >= 0) {

                timeToWait -= Time.deltaTime;

				if (_invertFill)
				{
					FillBar.fillAmount = 1 - timeToWait/maxTimeToWait;
				}
				else
				{
					// This path drives FillBar directly from the remaining time and leaves
					// _progress and _fillAmount unchanged.
					FillBar.fillAmount = timeToWait/maxTimeToWait;
                }
                yield return null;
            }
        }

        if (SpeedUpFinished != null) {
            // The event is always raised with false.
            SpeedUpFinished(false);
        }
        yield return null;
    }

    public void ResetComponent() {
        // Returns the bar and the label to the range minimum.
        SetProgress(_leftValue, _leftValue, _rightValue, true);
    }

    public bool IsIntermediateValue() {
        // True only when the fill is strictly between empty and full.
        return FillBar.fillAmount > 0 && FillBar.fillAmount < 1;
    }

    public int GetFilledPercent() {
        return (int) (FillBar.fillAmount * 100);
    }
}
