// Stand-in for Unity UI Extensions: the line renderer keeps its points; it draws nothing.
namespace UnityEngine.UI.Extensions
{
  public class UILineRenderer : MonoBehaviour
  {
    public Vector2[] Points;
  }
}
