/*
 * Turns pointer input into gestures for LevelPlayScript: a single finger on mobile or the left
 * mouse button elsewhere, plus a held two-pointer press. While the pointer is down,
 * RecordGesturePath collects screen positions and TouchGesturePreview reports the vector from the
 * first point. On release, TouchGestureEnd converts the first and last points to world space and
 * sends either a move or a tap. TouchGestureCancel resets the shared gesture state; it runs after
 * each end, on enable and disable, and whenever the input leaves the single-pointer pattern.
 */
using Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Vector2 = UnityEngine.Vector2;

/// <summary>
/// Touch controller.
/// </summary>
public class TouchController : MonoBehaviour
{
    /// <summary>
    /// Seconds that both pointers must stay down before the dual gesture fires.
    /// </summary>
    private const float cTimeDelayToDualTapWork = 0.1f;


    private class GesturePathStep
    {
        public UnityEngine.Vector2 position;
    }

    private bool _isTouchDevice;
    private EventSystem _eventSystem;
    private bool _touchGestureInMove;
    private int _touchGestureFingerId;
    private Vector2 _touchGestureLastScanPosition;
    private readonly List<GesturePathStep> _touchGesturePathSteps = new List<GesturePathStep>();

    /// <summary>
    /// Zero means no dual press is being timed; any other value is the level time at which the
    /// press began.
    /// </summary>
    private float _dualTouchStartTime;
    private bool _dualTouchFired;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected void Awake()
    {
        ScriptLogger.Log("TouchController awake ...");
        // Only Android and iOS players read touches; editor and desktop builds use the mouse path.
        _isTouchDevice = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        _eventSystem = FindObjectOfType<EventSystem>();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected void Update()
    {
        // Input is ignored for the whole frame while an active, enabled EventSystem exists in the
        // scene.
        if (_eventSystem != null && _eventSystem.isActiveAndEnabled)
            // click on UGUI, do nothing
            return;

        if (_isTouchDevice)
        {
            // Cancel resets the stored finger id to 0, so a touch is tracked only while its
            // fingerId matches that stored id; any other finger cancels the gesture.
            if (Input.touchCount == 1 && Input.touches[0].fingerId == _touchGestureFingerId)
            {
                var touch = Input.touches[0];

                if (touch.phase == TouchPhase.Began)
                {
                    _touchGestureInMove = true;
                    _touchGestureFingerId = touch.fingerId;
                    RecordGesturePath(touch.position, true);
                    TouchGestureStart();
                }
                else if (_touchGestureInMove && touch.phase == TouchPhase.Moved)
                {
                    RecordGesturePath(touch.position, false);
                    TouchGesturePreview(touch.position);
                }
                else if (_touchGestureInMove && touch.phase == TouchPhase.Ended)
                {
                    RecordGesturePath(touch.position, true);
                    TouchGestureEnd();
                }
            }
            else
            {
                // No touch, several touches or a different finger all discard the current gesture.
                TouchGestureCancel();
            }

            if (Input.touchCount == 2)
            {
                TouchGestureCancel();

                // The time is stored on the first frame of the press, and the gesture fires on a
                // later frame once more than 0.1 s have passed, at most once until a pointer
                // lifts.
                if (Math.Abs(_dualTouchStartTime) < double.Epsilon)
                {
                    _dualTouchStartTime = Time.timeSinceLevelLoad;
                }
                else if (!_dualTouchFired && Time.timeSinceLevelLoad - _dualTouchStartTime > cTimeDelayToDualTapWork)
                {
                    LevelPlayScript.instance.DoTouchDualGesture();
                    _dualTouchFired = true;
                }
            }
            else
            {
                // Releasing resets the timer, so the next press is timed from scratch.
                _dualTouchFired = false;
                _dualTouchStartTime = 0;
            }
        }
        else
        {
            var button0 = Input.GetMouseButton(0);
            // Detects edges of the left button: the first held frame starts the gesture, later
            // held frames preview it, and the first released frame ends it.
            if (!_touchGestureInMove && button0)
            {
                _touchGestureInMove = true;
                RecordGesturePath(Input.mousePosition, true);
                TouchGestureStart();
            }
            else if (_touchGestureInMove && button0)
            {
                RecordGesturePath(Input.mousePosition, false);
                TouchGesturePreview(Input.mousePosition);
            }
            else if (_touchGestureInMove && !button0)
            {
                RecordGesturePath(Input.mousePosition, true);
                TouchGestureEnd();
            }
            else
            {
                TouchGestureCancel();
            }

            // Holding the right and left buttons together is the desktop form of a two-finger
            // press.
            if (Input.GetMouseButton(1) && button0)
            {
                TouchGestureCancel();

                if (Math.Abs(_dualTouchStartTime) < double.Epsilon)
                {
                    _dualTouchStartTime = Time.timeSinceLevelLoad;
                }
                else if (!_dualTouchFired && Time.timeSinceLevelLoad - _dualTouchStartTime > cTimeDelayToDualTapWork)
                {
                    LevelPlayScript.instance.DoTouchDualGesture();
                    _dualTouchFired = true;
                }
            }
            else
            {
                _dualTouchFired = false;
                _dualTouchStartTime = 0;
            }
        }
    }


    protected void OnEnable()
    {
        TouchGestureCancel();
    }

    protected void OnDisable()
    {
        TouchGestureCancel();
    }

    /// <summary>
    /// Touch gesture start.
    /// </summary>
    private void TouchGestureStart()
    {
        LevelPlayScript.instance.DoTouchGestureStart();
    }

    /// <summary>
    /// Touch gesture preview.
    /// </summary>
    /// <param name="positionCurrent">Position current.</param>
    private void TouchGesturePreview(Vector2 positionCurrent)
    {
        if (_touchGestureInMove)
        {
            // The first recorded step is the gesture's start, which is always saved when the
            // gesture begins, so the list is not empty here.
            var step = _touchGesturePathSteps[0];
            Vector2 gestureVector = (Camera.main.ScreenToWorldPoint(positionCurrent) -
                                 Camera.main.ScreenToWorldPoint(step.position));
            LevelPlayScript.instance.DoTouchGesturePreview(gestureVector);
        }
    }

    /// <summary>
    /// Touch gesture end.
    /// </summary>
    private void TouchGestureEnd()
    {
        // The start point and the end point are both saved, so a normal press and release gives at
        // least two steps.
        if (_touchGesturePathSteps.Count > 1)
        {
            var camera = Camera.main;
            var firstStep = _touchGesturePathSteps[0];
            var lastStep = _touchGesturePathSteps[_touchGesturePathSteps.Count - 1];
            Vector2 gestureVector = (camera.ScreenToWorldPoint(lastStep.position) -
                                camera.ScreenToWorldPoint(firstStep.position));

            // A vector longer than 0.35 world units counts as a move; a shorter one counts as a
            // tap.
            if (gestureVector.magnitude > 0.35f)
            {
                // move
                var ang = Vector2.Angle(Vector2.up, gestureVector);
                // Turns Vector2.Angle's 0..180 into a clockwise bearing from up: (-1, 0) gives 90,
                // which becomes 270. The angle is only logged.
                if (gestureVector.x < 0)
                    ang = 360 - ang;

                ScriptLogger.Log(() => string.Format("Touch gesture: Angle: {0}, Magnitude: {1}", ang, Vector2.Distance(Vector2.zero, gestureVector)));

                LevelPlayScript.instance.DoTouchGestureMove(gestureVector);

            }
            else
            {
                // tap
                Ray ray = Camera.main.ScreenPointToRay(lastStep.position);
                ScriptLogger.Log(() => string.Format("Touch tap: x={0}, y={1}", ray.origin.x, ray.origin.y));

                // A tap passes on the world ray origin, the screen position and the camera.
                LevelPlayScript.instance.DoTouchGestureTap(ray.origin, lastStep.position, camera);


            }

        }
        TouchGestureCancel();
    }


    /// <summary>
    /// Touch gesture cancel.
    /// </summary>
    private void TouchGestureCancel()
    {
        _touchGestureInMove = false;
        _touchGestureFingerId = 0;
        _touchGesturePathSteps.Clear();
    }

    /// <summary>
    /// Records the gesture path.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="forceSaveThisPosition">If set to <c>true</c> force save this position.</param>
    private void RecordGesturePath(Vector2 position, bool forceSaveThisPosition)
    {
        // Intermediate points are kept only after moving more than 10 pixels from the previous
        // frame's position, not from the last saved step, so a steady drag of 5 pixels per frame
        // adds no steps.
        if (forceSaveThisPosition || Vector2.Distance(position, _touchGestureLastScanPosition) > 10)
        {
            _touchGesturePathSteps.Add(new GesturePathStep()
            {
                position = position,
            });
        }
        // Updated on every call, including for positions that were not saved.
        _touchGestureLastScanPosition = position;
    }
}
