// The start: does Unity's part for the game's scene (builds the objects the scene would hold, starts the host,
// plays frames and the player's input) and prints what the game did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Program
{
  public static int Main(string[] args)
  {
    // Each argument becomes a comma-separated list; the usage example gives three lists of four
    // entries each.
    List<List<string>> lists = args.Select(arg => arg.Split(',').ToList()).ToList();
    // There must be exactly three arguments, all with the same count; anything else prints the
    // usage and returns exit code 2.
    if (args.Length != 3 || lists.Any(list => list.Count != lists[0].Count))
    {
      Console.WriteLine("usage: dotnet run --project example -- SHOWN RANKING CONFIDENCES\n  e.g. A,B,C,D C,A,D,B 0.9,0.7,0.5,0.3");
      return 2;
    }
    List<string> shown = lists[0];
    List<string> ranking = lists[1];
    // Parsing uses the invariant culture so that "0.9" reads the same on any machine locale; an
    // entry that is not a number throws FormatException.
    List<float> confidence = lists[2].Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToList();

    // The host must start before anything sends: NetworkServer.Listen, run inside StartHost,
    // clears the handler table, so only handlers registered from the start onward receive
    // messages.
    NewNetworkManager manager = StartHost<NewNetworkManager>();
    Messager messager = new GameObject("Messager").AddComponent<Messager>();
    User user = new User();
    messager.SendRanking(ranking, shown, user, 1);
    messager.SendConfidence(confidence, user, 1);
    // No frame is played between sending and reading, so these lists show only what the sends
    // recorded synchronously.
    foreach (QuestionResponse response in manager.gameState.responses)
      Console.WriteLine($"Server holds round {response.round} ranking {string.Join(",", response.ranking)}, shown {string.Join(",", response.shownRanking)}");
    foreach (ConfidenceResponse response in manager.gameState.confidences)
      Console.WriteLine($"Server holds round {response.round} confidence {string.Join(",", response.confidence)}");

    // BuildTutorial fills this list in shown order, so tiles[0] is the top tile at y 0.
    List<ListElement> tiles = new List<ListElement>();
    GroupCursorController cursorController = BuildTutorial(shown, tiles);
    Button finish = new GameObject("Finish").AddComponent<Button>();
    // The button starts non-interactable; PlayUntilInteractable below plays frames until something
    // sets it true, for at most 10000 frames.
    finish.interactable = false;
    cursorController.DemonstrateReorder(tiles, shown, ranking, finish, cursorController.gameObject.AddComponent<Animator>());
    int frames = PlayUntilInteractable(finish);
    Console.WriteLine($"Reorder shown in {frames} frames; finish button interactable: {finish.interactable}; cursor at {cursorController.gameObject.GetComponentInChildren<Image>().transform.position}");

    // The knob is linked to the top tile, and its scale spans all shown items.
    Knob knob = BuildKnob(shown.Count, tiles[0].gameObject);
    // The target y is halfway down the scale: with four items the bottom end is at y -3, so (1 -
    // 4) / 2 = -1.5, a scaled rank of 0.5.
    DragKnob(knob, new Vector3(0f, (1 - shown.Count) / 2f));
    Engine.Frame();
    Console.WriteLine($"Knob dragged to rank {knob.rank}, rank text {knob.gameObject.GetComponentInChildren<TMP_Text>().text}");

    MuteButton mute = BuildMuteButton();
    // This frame runs Start on the new button, and on any other behaviour not yet started, before
    // the click.
    Engine.Frame();
    Click(mute.gameObject);
    Console.WriteLine($"Mute button clicked: audio muted {mute.audioSource.mute}");
    return 0;
  }

  public static T StartHost<T>() where T : NetworkManager
  {
    // AddComponent runs Awake and OnEnable at once, before playerPrefab is set; the prefab only
    // has to be in place by StartHost, whose base OnServerAddPlayer instantiates it.
    T manager = new GameObject("NetworkManager").AddComponent<T>();
    manager.playerPrefab = new GameObject("Player");
    manager.StartHost();
    return manager;
  }

  // The tutorial's canvas: a tile a shown item, tagged "Tile", with a "Background" image and a text, one under
  // the other; the cursor controller with its cursor image.
  public static GroupCursorController BuildTutorial(List<string> shown, List<ListElement> tiles)
  {
    GameObject canvas = new GameObject("Canvas");
    // The raycaster sits on the canvas, so its Raycast searches the canvas and everything placed
    // under it: tiles, backgrounds, texts and the cursor image.
    GraphicRaycaster raycaster = canvas.AddComponent<GraphicRaycaster>();
    for (int i = 0; i < shown.Count; i++)
    {
      // Tile i sits at y -i: with four items that is y 0, -1, -2 and -3, one unit apart going
      // down.
      GameObject tile = Child(canvas, shown[i], new Vector3(0f, -i));
      tile.tag = "Tile";
      tiles.Add(tile.AddComponent<ListElement>());
      // The rect is relative to the background's position: for tile 1 at y -1, a pointer hits it
      // when x is in [-2, 2) and y is in [-1.4, -0.6).
      Child(tile, "Background", tile.transform.position, new Rect(-2f, -0.4f, 4f, 0.8f)).AddComponent<Image>();
      Child(tile, "Text", tile.transform.position).AddComponent<TMP_Text>().text = shown[i];
    }
    GroupCursorController cursorController = Child(canvas, "GroupCursor", Vector3.zero).AddComponent<GroupCursorController>();
    cursorController.graphicRaycaster = raycaster;
    cursorController.restPosition = new Vector3(3f, 0f);
    // This is a 1 by 1 rect centred on the cursor, so a raycast at the cursor's own position hits
    // it.
    Child(cursorController.gameObject, "Cursor", Vector3.zero, new Rect(-0.5f, -0.5f, 1f, 1f)).AddComponent<Image>();
    return cursorController;
  }

  public static int PlayUntilInteractable(Button button)
  {
    int frames = 0;
    // Returns 0 if the button is already interactable. The 10000 cap (about 167 s of 1/60 s
    // frames) stops a button that never turns on from looping forever, and then 10000 is returned.
    for (; !button.interactable && frames < 10000; frames++) Engine.Frame();
    return frames;
  }

  // A scale from the top to the bottom of the list, with a knob at its top linked to a tile.
  public static Knob BuildKnob(int numItems, GameObject tile)
  {
    ScaledRankingController scale = new GameObject("Scale").AddComponent<ScaledRankingController>();
    scale.numItems = numItems;
    // The top end lines up with the first tile at y 0 and the bottom end with the last tile at y 1
    // - numItems, e.g. -3 for four items; x 5 keeps the scale to the right of the tiles.
    scale.topEnd = Child(scale.gameObject, "Top", new Vector3(5f, 0f)).transform;
    scale.bottomEnd = Child(scale.gameObject, "Bottom", new Vector3(5f, 1 - numItems)).transform;
    GameObject knobObject = new GameObject("Knob");
    // The knob starts at the top end.
    knobObject.transform.position = scale.topEnd.position;
    knobObject.AddComponent<Image>();
    Child(knobObject, "Line", Vector3.zero).AddComponent<UILineRenderer>();
    Child(knobObject, "RankText", Vector3.zero).AddComponent<TMP_Text>();
    Knob knob = knobObject.AddComponent<Knob>();
    knob.frozenColor = new Color(0.5f, 0.5f, 0.5f);
    knob.selectedColor = new Color(1f, 0.8f, 0f);
    knob.normalColor = Color.white;
    knob.Init(false, tile, scale);
    knob.SetMinMaxRank(0f, 1f);
    return knob;
  }

  // The player presses the mouse on the knob, moves it to a point and lets go.
  public static void DragKnob(Knob knob, Vector3 to)
  {
    // The camera maps points one to one here, so the mouse lands exactly on the knob's position.
    Input.mousePosition = Camera.main.WorldToScreenPoint(knob.transform.position);
    // Press, drag and release reach every component of the knob's object in that order; the single
    // drag moves the pointer straight to the target.
    knob.gameObject.SendMessage("OnMouseDown");
    Input.mousePosition = Camera.main.WorldToScreenPoint(to);
    knob.gameObject.SendMessage("OnMouseDrag");
    knob.gameObject.SendMessage("OnMouseUp");
  }

  public static MuteButton BuildMuteButton()
  {
    GameObject buttonObject = new GameObject("MuteButton");
    MuteButton mute = buttonObject.AddComponent<MuteButton>();
    mute.text = Child(buttonObject, "Label", Vector3.zero).AddComponent<TMP_Text>();
    mute.bell = Child(buttonObject, "Bell", Vector3.zero).AddComponent<Image>();
    mute.cross = Child(buttonObject, "Cross", Vector3.zero).AddComponent<Image>();
    mute.audioSource = buttonObject.AddComponent<AudioSource>();
    mute.mutedColor = new Color(0.5f, 0.5f, 0.5f);
    mute.unmutedColor = Color.black;
    return mute;
  }

  public static void Click(GameObject target)
  {
    // OnPointerClick reaches each component of the target that implements IPointerClickHandler;
    // the event's position stays zero.
    ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
  }

  private static GameObject Child(GameObject parent, string name, Vector3 position, Rect? rect = null)
  {
    GameObject child = new GameObject(name);
    // The RectTransform is added first because it replaces the object's transform; the parent and
    // position set afterward land on it.
    if (rect != null) { child.AddComponent<RectTransform>().rect = rect.Value; }
    child.transform.parent = parent.transform;
    child.transform.position = position;
    return child;
  }
}
