/*
 * Tutorial hint overlay driven by setStep: each step shows one hint object (blinking hand, arrow
 * or rocking phone), and the hand and phone steps also start an endless animation coroutine.
 * Because those coroutines never finish, setStep stops all coroutines before starting the next
 * step, and NONE deactivates the whole object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour {

    public enum TUTORIAL_STEP { NONE, TOUCH, BALL_POSITION, TILT };

    TUTORIAL_STEP _tutorialStep;
    [SerializeField] private Image _imgHand;
    [SerializeField] private GameObject _arrow;
    [SerializeField] private GameObject _tilt;
    [SerializeField] private Image _imgPhone;

    private const float TOUCH_TIME = 0.3f;
    private const float TILT_TIME = 0.5f;

    /// <summary>
    /// Two Euler rotations that the phone image swings between during the tilt step; both index 0
    /// and index 1 are read.
    /// </summary>
    [SerializeField] private Vector3[] _tiltRotate = new Vector3[2];

    public void setStep(TUTORIAL_STEP step) {
        StopAllCoroutines();
        _tutorialStep = step;
        // BALL_POSITION only shows the arrow and starts no coroutine.
        _imgHand.gameObject.SetActive(_tutorialStep == TUTORIAL_STEP.TOUCH);
        _arrow.SetActive(_tutorialStep == TUTORIAL_STEP.BALL_POSITION);
        _tilt.SetActive(_tutorialStep == TUTORIAL_STEP.TILT);
        switch (_tutorialStep) {
            case TUTORIAL_STEP.TOUCH:
                StartCoroutine(touchAnimation());
                break;
            case TUTORIAL_STEP.TILT:
                StartCoroutine(tiltAnimation());
                break;
            case TUTORIAL_STEP.NONE:
                gameObject.SetActive(false);
                break;

        }
    }

    /* 터치 심볼 애니메이션 */
    public IEnumerator touchAnimation() {
        float time = 0f;
        bool reverse = false;

        while (true) {
            time += Time.deltaTime;
            // Hand visibility flips every TOUCH_TIME (0.3 s) and starts hidden, giving a 0.6 s
            // blink cycle.
            _imgHand.enabled = reverse;
            if(time > TOUCH_TIME) {
                time = 0f;
                reverse = !reverse;
            }
            
            yield return null;
        }
    }

    IEnumerator tiltAnimation() {
        float time = 0f;
        float percent = 0f;
        bool reverse = false;
        Vector3 rotate = Vector3.zero;
        while (true) {
            time += Time.deltaTime;
            percent = time / TILT_TIME;
            if (percent > 1f) {
                percent = 1f;
            }
            if(reverse == false) {
                rotate = Vector3.Lerp(_tiltRotate[0], _tiltRotate[1], percent);
            } else {
                rotate = Vector3.Lerp(_tiltRotate[1], _tiltRotate[0], percent);
            }
            _imgPhone.rectTransform.localEulerAngles = rotate;
            // Resetting time after each half-second pass reverses the direction, so the phone
            // rocks from rotation 0 to 1 and back; any time beyond 0.5 s on that frame is dropped
            // rather than carried over.
            if (time > TILT_TIME) {
                time = 0f;
                reverse = !reverse;
            }

            yield return null;
        }
    }
}
