/*
 * Drives a knob and a mute button, built by Program's helpers, with drags, clicks and frames, and
 * checks rank, position, rank text, colours and mute state.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class KnobAndMuteTests
{
  public KnobAndMuteTests()
  {
    // xUnit makes a new instance for each test, so this runs before each one; the scene list is
    // static, and leftover objects would otherwise be played by Engine.Frame and searched by
    // GetComponentsInChildren.
    GameObject.scene.Clear();
  }

  // a scale for five items, from y 0 down to y -4
  private static Knob BuildKnob()
  {
    List<ListElement> tiles = new List<ListElement>();
    Program.BuildTutorial(new List<string> { "A", "B", "C", "D", "E" }, tiles);
    return Program.BuildKnob(5, tiles[0].gameObject);
  }

  [Fact]
  public void DraggedKnobTakesTheRankAndShowsIt()
  {
    Knob knob = BuildKnob();
    Program.DragKnob(knob, new Vector3(0f, -1f));
    Engine.Frame();

    // y -1 is a quarter of the way from the top end (y 0) to the bottom end (y -4), hence 0.25.
    Assert.Equal(0.25f, knob.rank);
    Assert.Equal(-1f, knob.transform.position.y);
    Assert.Equal("2.0", knob.gameObject.GetComponentInChildren<TMP_Text>().text);
    Assert.Equal(knob.normalColor, knob.gameObject.GetComponent<Image>().color);
  }

  [Fact]
  public void KnobStopsAtItsMaxRankAndAFrozenKnobStays()
  {
    Knob knob = BuildKnob();
    knob.SetMinMaxRank(0f, 0.5f);
    Program.DragKnob(knob, new Vector3(0f, -4f));
    Assert.Equal(0.5f, knob.rank);
    // The rank is held at its max of 0.5, half of the 0 to -4 span, so y is -2.
    Assert.Equal(-2f, knob.transform.position.y);

    knob.freezeY = true;
    Program.DragKnob(knob, new Vector3(0f, 0f));
    Engine.Frame();
    Assert.Equal(0.5f, knob.rank);
    Assert.Equal(-2f, knob.transform.position.y);
    Assert.Equal(knob.frozenColor, knob.gameObject.GetComponent<Image>().color);
  }

  [Fact]
  public void MuteButtonTogglesTheSoundAndTheCross()
  {
    MuteButton mute = Program.BuildMuteButton();
    Engine.Frame();

    Program.Click(mute.gameObject);
    Assert.True(mute.audioSource.mute);
    Assert.True(mute.cross.gameObject.activeSelf);
    Assert.Equal(mute.mutedColor, mute.bell.color);

    Program.Click(mute.gameObject);
    Assert.False(mute.audioSource.mute);
    Assert.False(mute.cross.gameObject.activeSelf);
    Assert.Equal(mute.unmutedColor, mute.text.color);
  }
}
