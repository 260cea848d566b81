/*
 * Drives an on-screen cursor that replays a list reordering as simulated drag-and-drop. A reorder
 * call plans which items to move and turns each move into waypoints in trajectoryQueue. Update
 * then walks the cursor along that queue frame by frame, comparing each waypoint's dragging flag
 * with isDragging and firing EventSystem pointer and drag events at the tile under the cursor, so
 * the UI's own handlers do the reordering. Start must run before SetMode or any movement, because
 * it finds the cursor image and seeds the queue with restPosition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using TMPro;
using Random=UnityEngine.Random;
using Firebase.Firestore;
using Tamarin.FirestoreWrapper;
using Tamarin.Firebase;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class GroupCursorController : MonoBehaviour
{
  /// <summary>
  /// When true, ReorderList hands off to the greedy ReorderListV2 planner; when false it uses its
  /// own left-to-right planner.
  /// </summary>
  public bool useV2Order = true;
  public Vector3 offset;
  public CursorTrajectoryQueue trajectoryQueue = new CursorTrajectoryQueue();
  public Vector3 restPosition; 
  public float ballisticSpeed = 10f;
  public float fineSpeed = 2f;
  public float restTime = .5f;
  /// <summary>
  /// Radius of the random miss added to approach points in ballistic mode; with 3, an approach
  /// lands up to 3 units from the target before the fine step corrects it.
  /// </summary>
  public float ballisticError = 3f;
  public Vector3 gantryDraggingOffset;

  public CursorMode mode = CursorMode.ballistic;

  private Button enableOnFinishButton;
  private Animator animator;
  [SerializeField]
  private bool isDragging = false;
  /// <summary>
  /// Tile found by the raycast when a drag starts; every later pointer and drag event goes to it
  /// until release.
  /// </summary>
  private GameObject draggingObject;

  private GameObject cursor;
  public GraphicRaycaster graphicRaycaster;

  public Sprite gantrySprite;
  public Sprite cursorSprite;

  void Start()
  {
    // The first Image in this object or its children is taken as the cursor.
    cursor = gameObject.GetComponentInChildren<Image>().gameObject;
    trajectoryQueue.Init(restPosition);
  }

  void Update()
  {
    MoveAlongTrajectory();
    MaybeSetButtonActive();
  }

  private void MaybeSetButtonActive() 
  {
    // An empty queue means the planned moves are finished, so the button handed to the reorder
    // call becomes interactable.
    if (enableOnFinishButton != null & trajectoryQueue.trajectory.Count == 0) 
    {
      enableOnFinishButton.interactable = true;
    }
  }

  /// <summary>
  /// Ballistic mode shows the cursor sprite at 0.6 scale, pivoted at its top-left; gantry shows the
  /// gantry sprite at 1.8 scale, pivoted at its left middle. The mode also changes how AddMovements
  /// plans waypoints.
  /// </summary>
  public void SetMode(CursorMode _mode)
  {
    mode = _mode;
    if (mode == CursorMode.ballistic)
    {
      cursor.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
      cursor.GetComponent<RectTransform>().localScale = 0.6f * Vector3.one;
      cursor.GetComponent<Image>().sprite = this.cursorSprite;
    }

    if (mode == CursorMode.gantry)
    {
      cursor.GetComponent<RectTransform>().pivot = new Vector2(0f, .5f);
      cursor.GetComponent<RectTransform>().localScale = 1.8f * Vector3.one;
      cursor.GetComponent<Image>().sprite = this.gantrySprite;
    }
  }

  public async void DemonstrateReorder(List<ListElement> listElements, List<string> oldOrder, List<string> newOrder, Button _enableOnFinishButton, Animator _animator)
  {
    animator = _animator;
    ReorderList(listElements, oldOrder, newOrder, _enableOnFinishButton, animator, 2.5f);
  }

  /// <summary>
  /// Greedy planner: while the working copy differs from desiredOrder, it tries moving each
  /// misplaced item straight to its desired index, scores each try with
  /// ListController.CalculateFlips, and keeps the lowest score that is no higher than the current
  /// one. List positions index listElements, so listElements must be in display order.
  /// </summary>
  public void ReorderListV2(
    List<ListElement> listElements, 
    List<string> oldOrder, 
    List<string> desiredOrder, 
    Button _enableOnFinishButton, 
    Animator _animator, 
    float startDelay = 1f)
  {
    enableOnFinishButton = _enableOnFinishButton;
    trajectoryQueue.animator = _animator;

    string toPrint = "REORDERING: \n\n OLD: \n";
    foreach (string str in oldOrder)
    {
      toPrint += str + "\n"; 
    }

    toPrint += "\nDESIRED NEW: \n";

    foreach (string str in desiredOrder)
    {
      toPrint += str + "\n"; 
    }

    Debug.Log(toPrint);

    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(restPosition, false, ballisticSpeed, startDelay));
    
    List<string> currentList = new List<string>();
    foreach (string str in oldOrder)
    {
      currentList.Add(str);
    }

    List<string> proposedList = new List<string>();

    List<int> proposedFlips = new List<int>();
    while (!currentList.SequenceEqual<string>(desiredOrder))
    {
      int currentFlips = ListController.CalculateFlips(currentList, desiredOrder);
      int minFlips = currentFlips + 1;
      string bestItemToMove = "";

      // For current A, B, C and desired B, C, A, trying A removes it to give B, C, then inserts it
      // at its desired index 2, giving B, C, A; the earliest item wins a tied score.
      for (int i = 0; i < currentList.Count; i++)
      {
        if (currentList[i] != desiredOrder[i])
        {
          proposedList.Clear();
          foreach (string item in currentList)
          {
            proposedList.Add(item);
          }

          proposedList.Remove(currentList[i]);
          proposedList.Insert(desiredOrder.IndexOf(currentList[i]), currentList[i]);
          int proposedFlip = ListController.CalculateFlips(proposedList, desiredOrder);
          proposedFlips.Add(proposedFlip);

          if (proposedFlip < minFlips) 
          {
            bestItemToMove = currentList[i];
            minFlips = proposedFlip;
          }

          Debug.Log($"Proposed move: {string.Join(", ", currentList)} -> {string.Join(", ", proposedList)}, {currentFlips}, {proposedFlip}");
        }
      }

      // The cursor goes from the slot the item holds now to the slot it should hold; both are
      // looked up by index in listElements.
      int currentIndex = currentList.FindIndex(o => o == bestItemToMove);
      int desiredIndex = desiredOrder.FindIndex(o=> o == bestItemToMove);
      Vector3 originalLocation = listElements[currentIndex].transform.position + offset;
      Vector3 desiredLocation = listElements[desiredIndex].transform.position + offset;
      AddMovements(originalLocation, desiredLocation);
      currentList.Remove(bestItemToMove);
      currentList.Insert(desiredOrder.IndexOf(bestItemToMove), bestItemToMove);
      
      Debug.Log("done 1");
    }

    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(restPosition, false, ballisticSpeed, 0f));
    Debug.Log("End");
  }

  /// <summary>
  /// Fills positions left to right. For old C, A, B and desired A, B, C, it moves A from index 1 to
  /// 0 (A, C, B), then B from 2 to 1 (A, B, C), and leaves C in place: two drags.
  /// </summary>
  public void ReorderList(
    List<ListElement> listElements, 
    List<string> oldOrder, 
    List<string> desiredOrder, 
    Button _enableOnFinishButton, 
    Animator _animator, 
    float startDelay = 1f)
  {
    if (useV2Order) 
    {
      ReorderListV2(listElements, oldOrder, desiredOrder, _enableOnFinishButton, _animator, startDelay);
      return;
    }

    enableOnFinishButton = _enableOnFinishButton;
    trajectoryQueue.animator = _animator;

    string toPrint = "REORDERING: \n\n OLD: \n";
    foreach (string str in oldOrder)
    {
      toPrint += str + "\n"; 
    }

    toPrint += "\nDESIRED NEW: \n";
    foreach (string str in desiredOrder)
    {
      toPrint += str + "\n"; 
    }

    Debug.Log(toPrint);

    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(restPosition, false, ballisticSpeed, startDelay));
    List<string> currentList = new List<string>();
    foreach (string str in oldOrder)
    {
      currentList.Add(str);
    }

    for (int i = 0; i < desiredOrder.Count; i++)
    {
      int currentIndex = currentList.FindIndex(o => o == desiredOrder[i]);
      if (currentIndex != i)
      {
        Vector3 originalLocation = listElements[currentIndex].transform.position + offset;
        Vector3 desiredLocation = listElements[i].transform.position + offset;

        AddMovements(originalLocation, desiredLocation);
        
        currentList.RemoveAt(currentIndex);
        currentList.Insert(i, desiredOrder[i]);
      }
    }
    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(restPosition, false, ballisticSpeed, 0f));
  }

  private Vector3 GetInitialError()
  {
    if (mode == CursorMode.ballistic) 
    {
      return UnityEngine.Random.insideUnitSphere * ballisticError;
    }
    return gantryDraggingOffset;
  }

  /// <summary>
  /// Queues six waypoints, or eight in gantry mode: a fast approach near the start, a fine step
  /// onto it, and a press held with restTime; then a dragged fast move near the end, a fine step
  /// onto it, and a release held with restTime. Gantry adds a dragged step to the start plus its
  /// offset after the press, and an undragged step after the release.
  /// </summary>
  private void AddMovements(Vector3 startPosition, Vector3 endPosition)
  {
    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(startPosition + GetInitialError(), false, ballisticSpeed));
    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(startPosition, false, fineSpeed));
    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(startPosition, true, fineSpeed, restTime));   // press
    if (mode == CursorMode.gantry) { trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(startPosition + GetInitialError(), true, fineSpeed)); }
    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(endPosition + GetInitialError(), true, ballisticSpeed));
    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(endPosition, true, fineSpeed));
    trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(endPosition, false, fineSpeed, restTime));  // release
    if (mode == CursorMode.gantry) { trajectoryQueue.trajectory.Add(new CursorTrajectoryItem(endPosition + GetInitialError(), false, fineSpeed)); }
  }

  /// <summary>
  /// The first waypoint's dragging flag is the wanted button state: a change from up to down starts
  /// a drag, and a change from down to up ends it. Otherwise an active drag gets another drag
  /// event, even when the queue is empty.
  /// </summary>
  public void MoveAlongTrajectory()
  {
    cursor.transform.position = trajectoryQueue.UpdatePosition();

    if (trajectoryQueue.trajectory.Count > 0 && trajectoryQueue.trajectory[0].dragging && !isDragging) 
    {
      draggingObject = null;
      List<RaycastResult> results = new List<RaycastResult>();
      graphicRaycaster.Raycast(GetPointerEventData(true), results); 
      
      // A tile is looked for only when there is more than one hit; the loop keeps the last hit
      // whose parent is tagged Tile.
      if (results.Count > 1)
      {
        foreach (RaycastResult result in results) 
        {
          if (result.gameObject.transform.parent.tag == "Tile")
          {
            draggingObject = result.gameObject.transform.parent.gameObject;
          }
        }
      }


      // Enter, down and begin-drag are sent in the order a real pointer produces them, and
      // isDragging then keeps this branch from running again until release.
      ExecuteEvents.Execute(draggingObject, GetPointerEventData(true), ExecuteEvents.pointerEnterHandler);
      ExecuteEvents.Execute(draggingObject, GetPointerEventData(true), ExecuteEvents.pointerDownHandler);
      ExecuteEvents.Execute(draggingObject, GetPointerEventData(true), ExecuteEvents.beginDragHandler);
      isDragging = true;
      Debug.Log("Dragging!");
    } else if (trajectoryQueue.trajectory.Count > 0 && !trajectoryQueue.trajectory[0].dragging && isDragging) 
    {
      ExecuteEvents.Execute(draggingObject, GetPointerEventData(true), ExecuteEvents.pointerUpHandler);
      ExecuteEvents.Execute(draggingObject, GetPointerEventData(true), ExecuteEvents.endDragHandler);
      isDragging = false;
    } else if (isDragging) 
    {
      ExecuteEvents.Execute(draggingObject, GetPointerEventData(true), ExecuteEvents.dragHandler);
    }
  }

  /// <summary>
  /// With true, the cursor's world position is converted to screen coordinates through Camera.main;
  /// every call here passes true.
  /// </summary>
  private PointerEventData GetPointerEventData(bool screenPosition = false)
  {
    PointerEventData eventData = new PointerEventData(EventSystem.current);
    if (screenPosition) { eventData.position = Camera.main.WorldToScreenPoint(cursor.transform.position); }
    else { eventData.position = cursor.transform.position;} 

    return eventData;
  }
}
