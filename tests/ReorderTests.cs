/*
 * Checks the tutorial's reorder demonstration and the flip count behind it. Demonstrate rebuilds
 * the scene, puts a DragCounter on each tile, plays until Finish becomes interactable and returns
 * each tile's press count, which the tests compare for the V1 and V2 orders.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ReorderTests
{
  /// <summary>
  /// Counts presses and drag starts and ends on one tile, so each demonstrated move shows as one
  /// down, one begin and one end.
  /// </summary>
  private class DragCounter : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler
  {
    public int downs, begins, ends;
    public void OnPointerDown(PointerEventData eventData) => downs++;
    public void OnBeginDrag(PointerEventData eventData) => begins++;
    public void OnEndDrag(PointerEventData eventData) => ends++;
  }

  private static readonly List<string> shown = new List<string> { "A", "B", "C", "D" };
  private static readonly List<string> ranking = new List<string> { "C", "A", "D", "B" };

  // Plays the demonstration to its end; gives how often each tile was pressed.
  private static int[] Demonstrate(bool useV2Order, CursorMode mode)
  {
    GameObject.scene.Clear();
    List<ListElement> tiles = new List<ListElement>();
    GroupCursorController controller = Program.BuildTutorial(shown, tiles);
    List<DragCounter> counters = tiles.Select(tile => tile.gameObject.AddComponent<DragCounter>()).ToList();
    controller.useV2Order = useV2Order;
    Engine.Frame();
    controller.SetMode(mode);
    Button finish = new GameObject("Finish").AddComponent<Button>();
    finish.interactable = false;

    controller.DemonstrateReorder(tiles, shown, ranking, finish, null);
    Engine.Frame();
    // The demonstration runs over several frames, so one frame after it starts Finish must still
    // be disabled.
    Assert.False(finish.interactable);
    Program.PlayUntilInteractable(finish);

    Assert.True(finish.interactable);
    Assert.Equal(controller.restPosition, controller.gameObject.GetComponentInChildren<Image>().transform.position);
    // Every press must bring exactly one begin and one end drag, meaning begins and ends both
    // equal downs.
    Assert.All(counters, c => Assert.Equal(new[] { c.downs, c.downs }, new[] { c.begins, c.ends }));
    return counters.Select(c => c.downs).ToArray();
  }

  /// <summary>
  /// Shown A B C D against ranking C A D B has three flips: C above A, C above B and D above B.
  /// </summary>
  [Fact]
  public void V2MovesTheItemThatLeavesTheFewestFlips()
  {
    // B to the end leaves one flip, then A
    Assert.Equal(new[] { 1, 1, 0, 0 }, Demonstrate(true, CursorMode.ballistic));
  }

  /// <summary>
  /// Moving C to the top gives C A B D, and moving D above B gives C A D B, so only tiles C and D
  /// are pressed.
  /// </summary>
  [Fact]
  public void V1MovesItemByItemWithTheGantryCursor()
  {
    // C to the top, then D above B
    Assert.Equal(new[] { 0, 0, 1, 1 }, Demonstrate(false, CursorMode.gantry));
    RectTransform cursor = GameObject.scene.Single(o => o.name == "Cursor").GetComponent<RectTransform>();
    Assert.Equal(new Vector2(0f, .5f), cursor.pivot);
  }

  [Fact]
  public void CalculateFlipsCountsThePairsInTheOtherOrder()
  {
    Assert.Equal(0, ListController.CalculateFlips(shown, shown));
    Assert.Equal(1, ListController.CalculateFlips(new List<string> { "B", "A", "C", "D" }, shown));
    // A fully reversed list of 4 flips all 4 times 3 over 2, that is 6, pairs.
    Assert.Equal(6, ListController.CalculateFlips(new List<string> { "D", "C", "B", "A" }, shown));
  }
}
