/*
 * Turns keyboard keys, a queued undo request and single-finger swipes into one UserInput per call,
 * checked in that order. A held W, A, S or D key reports its direction on every call. A swipe
 * counts once the finger has moved more than 7% of the screen width from where it touched down.
 */
using UnityEngine;

public class InputManager
{
    private Vector3 startPosition;
    private Vector3 endPosition;
    private bool touchStarted;

    private readonly float swipeDistanceThreshold;

    private UserInput uiInputCache;

    public InputManager() {
        touchStarted = false;
        // On a 1080-pixel-wide screen this threshold is 75.6 pixels.
        swipeDistanceThreshold = Screen.width * 0.07f;
        uiInputCache = UserInput.None;
    }

    public void undo() {
        uiInputCache = UserInput.Undo;
    }

    public UserInput getInput() {
        // keyboard input
        if (Input.GetKey(KeyCode.W)) {
            return UserInput.Up;
        }
        if (Input.GetKey(KeyCode.S)) {
            return UserInput.Down;
        }
        if (Input.GetKey(KeyCode.A)) {
            return UserInput.Left;
        }
        if (Input.GetKey(KeyCode.D)) {
            return UserInput.Right;
        }
        // A queued undo is returned once and then cleared, and it waits while a direction key is
        // held.
        if (uiInputCache != UserInput.None) {
            var result = uiInputCache;
            uiInputCache = UserInput.None;
            return result;
        }
        // single touch input
        if (Input.touchCount == 1) {
            var touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began) {
                // Record the start position
                touchStarted = true;
                startPosition = touch.position;
                endPosition = touch.position;
                return UserInput.None;
            }

            if (touch.phase == TouchPhase.Moved) {
                // Examine the direction
                if (!touchStarted) {
                    return UserInput.None;
                }
                endPosition = touch.position;
                return touchToInput(startPosition, endPosition);
            }
            // Stationary, Ended and Canceled phases produce nothing, so a swipe is only recognised
            // while the finger is moving.
            return UserInput.None;
        }
        return UserInput.None;
    }

    private UserInput touchToInput(Vector3 startPosition, Vector3 endPosition) {
        touchStarted = false;

        // Horizontal movement is tested first, so a diagonal swipe past the threshold on both axes
        // counts as left or right.
        if (endPosition.x - startPosition.x > swipeDistanceThreshold) {
            return UserInput.Right;
        }
        if (startPosition.x - endPosition.x > swipeDistanceThreshold) {
            return UserInput.Left;
        }
        if (endPosition.y - startPosition.y > swipeDistanceThreshold) {
            return UserInput.Up;
        }
        if (startPosition.y - endPosition.y > swipeDistanceThreshold) {
            return UserInput.Down;
        }
        
        // No threshold was crossed, so tracking resumes and later movement in the same touch can
        // still form a swipe. After a recognised swipe, tracking stays off until the next touch
        // begins.
        touchStarted = true;
        return UserInput.None;
    }
}
