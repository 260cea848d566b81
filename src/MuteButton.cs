using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Toggles mute on each click.
/// </summary>
public class MuteButton : MonoBehaviour, IPointerClickHandler
{
  public TMP_Text text;
  public Image bell;
  public Image cross;
  public AudioSource audioSource;
  public Color mutedColor;
  public Color unmutedColor;
  
  private bool muted;
  // Use this for initialization

  void Start () {
    UpdateDisplay();
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    muted = !muted;
    UpdateDisplay();
  }

  /// <summary>
  /// Mirrors the muted flag everywhere at once: text and bell colors, the cross's visibility and
  /// the audio source's mute. Start calls it first, and since muted starts false, the button begins
  /// unmuted.
  /// </summary>
  private void UpdateDisplay()
  {
    if (muted)
    {
      text.color = mutedColor;
      bell.color = mutedColor;
      cross.gameObject.SetActive(true);
      audioSource.mute = true;
    } else 
    {  
      text.color = unmutedColor;
      bell.color = unmutedColor;
      cross.gameObject.SetActive(false);
      audioSource.mute = false;
    }
  }
}
