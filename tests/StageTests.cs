/*
 * Checks the stage-select cards for the default progress and again after stage 1 is saved with two
 * stars.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : Scene
{
  [Fact]
  public void StageSelectShowsSavedProgress()
  {
    Assert.Equal(new[] { "Play, 0 stars, chain off" }.Concat(Enumerable.Repeat("Lock, 0 stars, chain on", 4)), Shown());

    PlayerPrefs.SetInt("1", 2);
    Host.NewScene("scMain");
    var shown = Shown();
    Assert.Equal("Clear, 2 stars, chain off", shown[0]);
    Assert.Equal("Play, 0 stars, chain off", shown[1]);
  }
}
