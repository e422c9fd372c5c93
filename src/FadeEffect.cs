/*
 * Fades an Image's alpha in or out over a configurable time, and the object stays alive across
 * scene loads. FadeIn and FadeOut each stop any running fade through the shared _Coroutine field
 * before starting a new one. Only one fade touches the image at a time, and a stopped fade never
 * calls its callback. The image's RGB is kept and only alpha changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FadeEffect : MonoBehaviour
{
    [SerializeField]
    private Image _sprite;
    private IEnumerator _Coroutine;
    [SerializeField]
    private float _totalTimeIn = 2.0f;
    [SerializeField]
    private float _totalTimeOut = 2.0f;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator FadeCoroutine(float startAlpha, float targetAlpha, float _totalTime, Action callback)
    {
        Color startColor = _sprite.color;
        Color newColor = _sprite.color;

        newColor.a = targetAlpha;
        startColor.a = startAlpha;

        _sprite.color = startColor;

        float step = 0;
        float _time = 0;

        // If _totalTime is zero or negative the loop never runs, so the image stays at startAlpha
        // and the callback runs at once.
        while (_time < _totalTime)
        {
            _time += Time.deltaTime;
            // With _totalTime 2 and 0.5 s elapsed, step is 0.25, so a fade in sets alpha to 0.25;
            // the clamp stops the last frame's overshoot from going past the target.
            step = Mathf.Clamp(_time / _totalTime, 0, 1);
            _sprite.color = Color.Lerp(startColor, newColor, step);
            yield return null;
        }

        // Runs on the frame after the last color update, and only when the fade reaches its end.
        if (callback != null)
        {
            callback();
        }
    }

    public void FadeIn(Action callback = null)
    {
        if (_Coroutine != null)
        {
            StopCoroutine(_Coroutine);
        }

        _Coroutine = FadeCoroutine(0.0f, 1.0f, _totalTimeIn, callback);
        StartCoroutine(_Coroutine);
    }

    public void FadeOut(Action callback = null)
    {
        if (_Coroutine != null)
        {
            StopCoroutine(_Coroutine);
        }

        _Coroutine = FadeCoroutine(1.0f, 0.0f, _totalTimeOut, callback);
        StartCoroutine(_Coroutine);
    }
}
