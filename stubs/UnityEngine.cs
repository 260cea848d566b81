// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems and the empty namespaces
// the scripts import): the members the scripts call, in plain C#. It renders nothing; the camera maps screen and
// world points one to one. GameObject.scene holds the scene's objects; Engine.Frame plays one frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events { }
namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Animations { }

namespace UnityEngine
{
  public class Object
  {
    public virtual string name { get; set; }

    public override string ToString() => $"{name} ({GetType().FullName})";

    public static GameObject Instantiate(GameObject original) =>
      Instantiate(original, original.transform.position, original.transform.rotation);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
      GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      // Only this object is copied, with a shallow clone of each component after the transform;
      // Unity's Instantiate also clones children and gives each copy its own serialized lists.
      foreach (Component component in original.GetComponents<Component>().Skip(1))
        copy.Attach((Component)component.MemberwiseClone());
      return copy;
    }
  }

  public class GameObject : Object
  {
    public static readonly List<GameObject> scene = new List<GameObject>();
    private readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public Transform transform;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name = "New Game Object")
    {
      this.name = name;
      transform = new Transform { gameObject = this };
      scene.Add(this);
    }

    /// <summary>
    /// Only the flag changes: no OnEnable or OnDisable is sent, and children stay active. Unity
    /// deactivates the children too and sends OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() where T : class => GetComponents<T>().FirstOrDefault();

    public IEnumerable<T> GetComponents<T>() where T : class => components.Prepend(transform).OfType<T>();

    public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();

    // this object first, then the objects below it
    public IEnumerable<T> GetComponentsInChildren<T>() where T : class =>
      GetComponents<T>().Concat(scene.Where(o => o.IsBelow(this)).SelectMany(o => o.GetComponents<T>()));

    private bool IsBelow(GameObject ancestor)
    {
      for (Transform t = transform.parent; t != null; t = t.parent)
        if (t.gameObject == ancestor) return true;
      return false;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // Like Unity's serializer, a new component's null public lists start empty. A RectTransform replaces the
    // transform: add it before the object takes children.
    public Component AddComponent(Type type)
    {
      Component component = (Component)Activator.CreateInstance(type);
      foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        if (field.GetValue(component) == null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
          field.SetValue(component, Activator.CreateInstance(field.FieldType));
      Attach(component);
      return component;
    }

    internal void Attach(Component component)
    {
      component.gameObject = this;
      if (component is Transform t) transform = t; else components.Add(component);
      Engine.Call(component, "Awake");
      Engine.Call(component, "OnEnable");
    }

    public void SendMessage(string methodName)
    {
      // This does nothing when no component has the method; by default Unity's SendMessage logs an
      // error in that case.
      foreach (Component component in components.ToList()) Engine.Call(component, methodName);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
  }

  public class Behaviour : Component { }

  public class MonoBehaviour : Behaviour
  {
    internal bool started;
  }

  public class Transform : Component
  {
    /// <summary>
    /// The world position is stored apart from the parent's, so moving a parent leaves its children
    /// in place, unlike Unity.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation;
    public Transform parent;

    /// <summary>
    /// Matches only a direct child's name; Unity's Find also takes slash-separated paths.
    /// </summary>
    public Transform Find(string n) => GameObject.scene.FirstOrDefault(o => o.transform.parent == this && o.name == n)?.transform;

    public Vector3 TransformPoint(Vector3 point) => position + point;

    public Vector3 InverseTransformPoint(Vector3 point) => point - position;
  }

  public class RectTransform : Transform
  {
    public Vector2 pivot;
    public Vector3 localScale = Vector3.one;
    public Rect rect;
  }

  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0f, 0f);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2})";
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
      Vector3 toTarget = target - current;
      float distance = toTarget.magnitude;
      return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
    }
  }

  public struct Quaternion { }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1f, 1f, 1f);
    public static Color black => new Color(0f, 0f, 0f);
  }

  public struct Rect
  {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMin => x;
    public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
  }

  public static class Mathf
  {
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Min(float a, float b) => Math.Min(a, b);
  }

  public static class Random
  {
    private static readonly System.Random random = new System.Random();

    public static Vector3 insideUnitSphere
    {
      get
      {
        Vector3 point;
        do point = new Vector3(Next(), Next(), Next()); while (point.magnitude > 1f);
        return point;
      }
    }

    private static float Next() => (float)(random.NextDouble() * 2 - 1);
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
  }

  public static class Time
  {
    public static int frameCount { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float fixedTime { get; internal set; }
  }

  public static class Input
  {
    /// <summary>
    /// A field set by the caller; Unity's mousePosition is read-only and comes from the device.
    /// </summary>
    public static Vector3 mousePosition;
  }

  public static class Resources
  {
    // A prefab: an object out of the scene carrying the component whose type has that name.
    public static T Load<T>(string path) where T : Object
    {
      // The path is read as a type name; Unity loads the asset stored at that path under a
      // Resources folder.
      Type type = Type.GetType(path);
      if (type == null) return null;
      GameObject prefab = new GameObject(path);
      GameObject.scene.Remove(prefab);
      prefab.AddComponent(type);
      return prefab as T;
    }
  }

  public class Camera : Component
  {
    /// <summary>
    /// A fixed camera with no game object; Unity's Camera.main is the enabled camera tagged
    /// MainCamera, or null.
    /// </summary>
    public static Camera main = new Camera();
    public Vector3 WorldToScreenPoint(Vector3 position) => position;
    public Vector3 ScreenToWorldPoint(Vector3 position) => position;
  }

  public class Animator : Behaviour { }
  public class AudioSource : Behaviour { public bool mute; }
  public class MeshCollider : Component { }
  public class Sprite : Object { }

  public static class Gizmos
  {
    public static void DrawLine(Vector3 from, Vector3 to) { }
  }

  public class RequireComponent : Attribute
  {
    public RequireComponent(Type type) { }
  }

  public class SerializeField : Attribute { }

  // Unity's part: a frame advances Time and sends Start (once), Update and LateUpdate to the active objects' behaviours.
  public static class Engine
  {
    public static void Frame(float deltaTime = 1f / 60f)
    {
      Time.frameCount++;
      Time.deltaTime = deltaTime;
      Time.fixedTime += deltaTime;
      List<MonoBehaviour> behaviours = GameObject.scene.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
      foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
      {
        behaviour.started = true;
        Call(behaviour, "Start");
      }
      foreach (MonoBehaviour behaviour in behaviours) Call(behaviour, "Update");
      foreach (MonoBehaviour behaviour in behaviours) Call(behaviour, "LateUpdate");
    }

    // The most derived parameterless method of that name, private ones included, as Unity finds its messages.
    internal static void Call(object target, string methodName)
    {
      for (Type type = target.GetType(); type != null; type = type.BaseType)
      {
        MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        if (method == null) continue;
        try { method.Invoke(target, null); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return;
      }
    }
  }
}

namespace UnityEngine.UI
{
  using UnityEngine.EventSystems;

  public class Graphic : MonoBehaviour
  {
    public Color color;
  }

  public class Image : Graphic
  {
    public Sprite sprite;
  }

  /// <summary>
  /// Clicks do nothing on this Button; Unity's Button handles pointer clicks and invokes its
  /// onClick listeners.
  /// </summary>
  public class Button : MonoBehaviour
  {
    public bool interactable = true;
  }

  public class GraphicRaycaster : MonoBehaviour
  {
    // The graphics under this canvas whose rect, placed at their position, holds the pointer.
    public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
      // Hits come back in scene order; Unity's GraphicRaycaster sorts them by depth, topmost
      // first.
      foreach (Graphic graphic in gameObject.GetComponentsInChildren<Graphic>())
        if (graphic.transform is RectTransform rt && rt.rect.Contains(eventData.position - (Vector2)rt.position))
          resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject });
    }
  }
}

namespace UnityEngine.EventSystems
{
  public interface IEventSystemHandler { }
  public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
  public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
  public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
  public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
  public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
  public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

  public class EventSystem : MonoBehaviour
  {
    public static EventSystem current;
  }

  public class PointerEventData
  {
    public Vector2 position;
    public PointerEventData(EventSystem eventSystem) { }
  }

  public struct RaycastResult
  {
    public GameObject gameObject;
  }

  public static class ExecuteEvents
  {
    public delegate void EventFunction<T>(T handler, PointerEventData eventData);

    public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick(e);
    public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter(e);
    public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown(e);
    public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp(e);
    public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag(e);
    public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag(e);
    public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag(e);

    // Calls the handler on each of the target's components that implement it; a null target does nothing.
    public static bool Execute<T>(GameObject target, PointerEventData eventData, EventFunction<T> functor) where T : class, IEventSystemHandler
    {
      // Every implementing component is called, even disabled ones; Unity calls only active,
      // enabled ones and logs any exception a handler throws.
      if (target == null) return false;
      List<T> handlers = target.GetComponents<T>().ToList();
      foreach (T handler in handlers) functor(handler, eventData);
      return handlers.Count > 0;
    }
  }
}
