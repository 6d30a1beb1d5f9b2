/*
 * Touch callbacks: start carries no data, move carries a gesture vector, and tap carries a point.
 */
using UnityEngine;

public delegate void TouchGestureStartHandler();

public delegate void TouchGestureMoveHandler(Vector2 gestureVector);

public delegate void TouchGestureTapHandler(Vector2 point);
