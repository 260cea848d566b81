/*
 * Steps a cursor position, frame by frame, through a queue of trajectory points. Init sets the
 * starting position, and each UpdatePosition call advances toward the head item, or returns the
 * position unchanged while the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CursorTrajectoryQueue
{
  public List<CursorTrajectoryItem> trajectory = new List<CursorTrajectoryItem>();
  public Animator animator;

  private Vector3 position;
  private float waited;

  public void Init(Vector3 restPosition)
  {
    position = restPosition;
  }

  // Moves toward the first item at its speed; once there, waits its delay and drops it.
  public Vector3 UpdatePosition()
  {
    if (trajectory.Count == 0) { return position; }

    CursorTrajectoryItem next = trajectory[0];
    if (position == next.position)
    {
      waited += Time.deltaTime;
    } else
    {
      position = Vector3.MoveTowards(position, next.position, next.speed * Time.deltaTime);
    }

    // This check runs after the move, so an item with zero delay is dropped on the same frame the
    // cursor reaches it.
    if (position == next.position && waited >= next.delay)
    {
      trajectory.RemoveAt(0);
      waited = 0f;
    }
    return position;
  }
}
