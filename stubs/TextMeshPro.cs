// Stand-in for TextMesh Pro: a text graphic with its colour and text; it renders nothing.
namespace TMPro
{
  public class TMP_Text : UnityEngine.UI.Graphic
  {
    public string text;
  }
}
