/*
 * Handles one draggable knob on a scaled-ranking display. Dragging moves the knob only vertically,
 * and ScaledRankingController converts between its position and a rank, which is clamped to the
 * range set by SetMinMaxRank. Each frame the knob redraws a line to its linked tile, recolors
 * itself for the frozen, dragging or normal state, and shows its rank on the item scale. Init must
 * follow OnEnable, because DrawLine uses the line renderer found there.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using TMPro;

[RequireComponent(typeof(MeshCollider))]
public class Knob : MonoBehaviour
{
  public float rank;
  private float minRank;
  private float maxRank;
  private float minPos;
  private float maxPos;
  public bool freezeY = false;
  public GameObject tile;
  public Vector2 lineOffset;
  public Vector3 tileOffset;

  // some private fields to hold our data
  private Vector3 screenPoint;
  private Vector3 originalWorldPoint;
  private Vector3 currentWorldPoint;
  private Vector3 offset;
  private ScaledRankingController scaledRankingController;
  
  public Color frozenColor;
  public Color selectedColor;
  public Color normalColor;
  private Image knobImage;
  private bool isDragging = false;

  private UILineRenderer line;
  private TMP_Text rankText;

  void OnEnable()
  {
    line = gameObject.GetComponentInChildren<UILineRenderer>();
    rankText = gameObject.GetComponentInChildren<TMP_Text>();
    knobImage = gameObject.GetComponent<Image>();
  }

  public void Init(bool freeze, GameObject linkedObject, ScaledRankingController s)
  {
    freezeY = freeze;
    // The line targets the linked object's child named Background.
    tile = linkedObject.transform.Find("Background").gameObject;
    scaledRankingController = s;
    DrawLine();
  }

  public void SetMinMaxRank(float _minRank, float _maxRank)
  {
    maxRank = _maxRank;
    minRank = _minRank;
  }

  private void DrawLine()
  {
    Vector2[] points = new Vector2[2];
    points[0] = Vector2.zero + lineOffset;
    // Second point: the tile's left edge (rect.xMin taken to world space) at the tile's world
    // height, plus tileOffset, brought into this knob's local space.
    points[1] = transform.InverseTransformPoint(new Vector3(tile.transform.TransformPoint(new Vector3(tile.GetComponent<RectTransform>().rect.xMin, 0f, 0f)).x, tile.transform.position.y, 0f) + tileOffset);
    line.Points = points;
  }

  void Start()
  {
    
  }

  void Update()
  {
    DrawLine();
    UpdateColor();
    UpdateRankText();
  }

  private void UpdateRankText()
  {
    if (freezeY)
    {
      rankText.color = Color.white;
    } else 
    {
      rankText.color = Color.black;
    }
    // A rank of 0 shows 1.0 and a rank of 1 shows numItems; with 5 items, 0.5 shows 3.0.
    rankText.text = $"{rank * (scaledRankingController.numItems - 1) + 1:0.0}";
  }

  private void UpdateColor()
  {
    if (freezeY)
    {
      knobImage.color = frozenColor;
    } else if (isDragging)
    {
      knobImage.color = selectedColor;
    } else {
      knobImage.color = normalColor;
    }
  }

  void OnMouseDown()
  {
    screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
    originalWorldPoint = gameObject.transform.position;
    // Keeps the gap between the grab point and the knob, so the knob does not jump to the mouse.
    offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

    isDragging = true;
  }

  void OnMouseDrag()
  {
    // Frozen knobs never move or change rank.
    if (freezeY) { return; }
    // Only the mouse's y is used; x and depth stay as recorded at press.
    Vector3 curScreenPoint = new Vector3(screenPoint.x, Input.mousePosition.y, screenPoint.z);
    currentWorldPoint = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
    float newRank = scaledRankingController.GetScaledRank(currentWorldPoint);
    Debug.Log($"New rank: {newRank}");
    // Clamps into [minRank, maxRank]; with 0.2 and 0.8, a raw 0.95 becomes 0.8.
    newRank = Mathf.Max(Mathf.Min(newRank, maxRank), minRank);
    rank = newRank;
    Vector3 newLoc = scaledRankingController.GetLocationFromRank(newRank);
    // Only y follows the rank; x is kept and z is set to 0.
    transform.position = new Vector3(transform.position.x, newLoc.y);
  }

  void OnMouseUp()
  {
    isDragging = false;
  }

  void OnDrawGizmos()
  {
    Gizmos.DrawLine(originalWorldPoint, currentWorldPoint);
  }
}
