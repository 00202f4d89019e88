/*
 * Tests how stage progress is stored, shown and changed. Each test starts from Scene's fresh
 * PlayerPrefs file and an empty "scTest" scene. Progress is a PlayerPrefs int keyed by stage
 * number whose value is the star count. The tests cover clicking menu cards, clearing a level at
 * its end point after collecting stars, wiping saved data, and the Play/Clear/Lock state each
 * stage gets from those saved keys.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : Scene
{
  [Fact]
  public void PlayableCardFadesThenLoadsItsLevelAndLockedCardDoesNothing()
  {
    PlayerPrefs.SetInt("1", 1);
    PlayerPrefs.SetInt("2", 1);
    // With stages 1 and 2 saved, card index 2 (stage 3) is playable and card index 3 (stage 4) is
    // locked.
    var cards = Scenes.MainMenu();
    Host.Step(0.125f);

    // Clicking the locked card does nothing: 40 steps of 0.125 s (5 s) still leave "scTest"
    // loaded.
    cards[3].SendMessage("OnClick");
    Host.Step(0.125f, 40);
    Assert.Equal("scTest", Application.loadedLevelName);

    cards[2].SendMessage("OnClick");
    // One 0.125 s step gives alpha 0.25, so the fade gains 0.25 alpha per step. The level only
    // loads once the fade is full, at 4 steps (0.5 s).
    Host.Step(0.125f);
    Close(0.25f, GL.lastColor.a);
    Host.Step(0.125f, 2);
    Assert.Equal("scTest", Application.loadedLevelName);
    Host.Step(0.125f);
    Close(1, GL.lastColor.a);
    Assert.Equal("scLevel3", Application.loadedLevelName);
  }

  [Fact]
  public void PlayerReachingTheEndPointAfterTwoStarsClearsTheLevel()
  {
    var end = Scenes.Level(2);
    // A Box collider stands in for a non-player body. The star and the end point must both ignore
    // it.
    var stars = new[] { "Star1", "Star2" }.Select(n => Scenes.Make(n).AddComponent<Star>()).ToArray();
    var player = PlayerController.instance;
    var rig = PerspectiveManager.instance;
    var other = Scenes.Make("Box").AddComponent<BoxCollider>();
    Host.Step(1 / 60f, 90);

    stars[0].SendMessage("OnTriggerEnter", other);
    end.SendMessage("OnTriggerEnter", other);
    Host.Step();
    Assert.Equal(0, end.findStarCount);
    Assert.Null(end.transform.parent);

    foreach (var star in stars) star.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    // Only the player's collider counts a star, so the count goes 0 to 2 only here.
    Assert.Equal(2, end.findStarCount);

    end.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    // After one second at 60 fps, the end point is parented to the camera rig at local (0, 0.2,
    // 4), the player is under manual move and the "Exult" animation flag is set.
    Host.Step(1 / 60f, 60);
    Assert.Equal(rig.transform, end.transform.parent);
    Close(new Vector3(0, 0.2f, 4), end.transform.localPosition);
    Assert.True(player.manualMove);
    Assert.Equal(true, player.GetComponent<Animator>().parameters["Exult"]);
    Host.Step(1 / 60f, 60);
    Assert.False(player.manualMove);
    // After another second control returns, and the rig sits 5 units back along its own view plus
    // 0.67 up from the player.
    Close(player.transform.position + rig.transform.rotation * new Vector3(0, 0, -5) + new Vector3(0, 0.67f, 0), rig.transform.position);

    for (var i = 0; i < 100 && Application.loadedLevelName == "scTest"; i++) Host.Step();
    Close(1, GL.lastColor.a);
    Assert.Equal("scMain", Application.loadedLevelName);
    // Clearing level 2 saves its collected star count, 2, under key "2".
    Assert.Equal(2, PlayerPrefs.GetInt("2", -1));
    // Stage 1 has no saved key, so it stays Play. Stage 3 follows a cleared stage, so it becomes
    // Play.
    Assert.Equal(new[] { "Play, 0 stars, chain off", "Clear, 2 stars, chain off", "Play, 0 stars, chain off",
      "Lock, 0 stars, chain on", "Lock, 0 stars, chain on" }, Shown());
  }

  [Fact]
  public void EndPointReachedIn2DSwitchesTo3DFirst()
  {
    var end = Scenes.Level(1);
    var rig = PerspectiveManager.instance;
    Host.Step(1 / 60f, 90);
    rig.switchView(Vector3.zero, true);
    Host.Step(1 / 60f, 90);
    Assert.False(PerspectiveManager.is3D);

    // Reaching the end in 2D turns is3D on at once, and the rig then rotates back to (45, 45, 0)
    // within 70 frames.
    end.SendMessage("OnTriggerEnter", PlayerController.instance.GetComponent<Collider>());
    Assert.True(PerspectiveManager.is3D);
    Host.Step(1 / 60f, 70);
    Close(new Vector3(45, 45, 0), rig.transform.rotation.eulerAngles);
    for (var i = 0; i < 300 && Application.loadedLevelName == "scTest"; i++) Host.Step();
    Assert.Equal("scMain", Application.loadedLevelName);
  }

  [Fact]
  public void RemovingDataForgetsStagesAndVolumes()
  {
    PlayerPrefs.SetInt("1", 3);
    AudioManager.sound = 0.3f;
    AudioManager.music = 0.2f;
    // removeData both drops stage key "1" and puts both volumes back to 1.
    Scenes.Make("Remover").AddComponent<DataRemover>().removeData();

    Application.LoadLevel("scMain");
    Host.Step();
    Assert.Equal(new[] { "Play, 0 stars, chain off" }.Concat(Enumerable.Repeat("Lock, 0 stars, chain on", 4)), Shown());
    Assert.Equal(1.0f, AudioManager.sound);
    Assert.Equal(1.0f, AudioManager.music);
  }

  [Theory]
  [InlineData("1", "Clear Play Lock Lock Lock")]
  [InlineData("3", "Play Lock Clear Play Lock")]
  public void StageStateFollowsSavedStars(string savedStage, string states)
  {
    // A saved key with 0 stars still marks the stage Clear. Stage 1 is always Play unless saved, a
    // stage after a cleared one is Play, and the rest are Lock.
    PlayerPrefs.SetInt(savedStage, 0);
    var manager = StageManager.instance;
    Assert.Equal(states, string.Join(" ", Enumerable.Range(1, 5).Select(n => manager.getStageData(n).state)));
  }
}
