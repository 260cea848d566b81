/*
 * A cursor path step: a target position, a dragging flag, a speed, and a delay that defaults to
 * zero.
 */
using UnityEngine;

public class CursorTrajectoryItem
{
  public Vector3 position;
  public bool dragging;
  public float speed;
  public float delay;

  public CursorTrajectoryItem(Vector3 _position, bool _dragging, float _speed, float _delay = 0f)
  {
    position = _position;
    dragging = _dragging;
    speed = _speed;
    delay = _delay;
  }
}
