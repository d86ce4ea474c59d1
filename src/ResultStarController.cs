/*
 * Plays one star's reveal on the result screen. setAction starts a coroutine that shows the
 * background, waits 1.0 + 0.5 * index seconds, then shrinks the star from four times its size to
 * normal over 0.2 s and hides it if asked. The closing hold of (3 - index) * 0.5 s makes every
 * index finish together: index 0 waits 1.0 s and holds 1.5 s, while index 3 waits 2.5 s and holds
 * 0, so both end about 2.7 s after starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultStarController : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Image _bg;
    
    private const float INTERVAL_START = 1.0f;
    private const float INTERVAL_TIME = 0.3f;
    private const float ACTION_TIME = 0.2f;

    private float _time = 0.0f;

    private readonly Vector3 BIG = new Vector3(4.0f, 4.0f, 4.0f);

    private void OnDisable()
    {
        // Disabling the screen cancels any pending reveal.
        StopAllCoroutines();
    }

    public void setAction(int index, bool isHide)
    {
        StartCoroutine(startAction(index, isHide));
    }

    IEnumerator startAction(int index, bool isHide)
    {
        if(_bg != null)
            _bg.enabled = true;

        yield return new WaitForSeconds(INTERVAL_START + (index * ACTION_TIME) + (index * INTERVAL_TIME));

        _image.enabled = true;
        _image.rectTransform.localScale = BIG;

        if(_bg != null)
            _bg.enabled = false;

        Vector3 scale = BIG;
        float _percent = 0.0f;

        _time = 0.0f;

        while (true)
        {
            _time += Time.deltaTime;
            _percent = _time / ACTION_TIME;

            if (_percent > 1.0f)
                _percent = 1.0f;

            scale = Vector3.Lerp(BIG, Vector3.one, _percent);
            _image.rectTransform.localScale = scale;

            if (_time < ACTION_TIME)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        yield return new WaitForSeconds((3 - index) * 0.5f);

        if (isHide)
            _image.enabled = false;
    }
}
