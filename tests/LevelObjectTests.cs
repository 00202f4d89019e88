/*
 * Checks three level objects by sending trigger and mouse messages and stepping time: a ladder
 * climbed up and down, a pressure plate that moves its target once, and a kill zone. The ladder is
 * wired through child triggers that forward Enter and Exit to it. At each stage the test checks
 * the player's lock, the animator's Take value and the player's position. The plate test also
 * follows the camera rig as it travels to the target and back. The kill-zone test compares what is
 * destroyed with what stays and checks which level is loaded.
 */
using UnityEngine;
using Xunit;

public class LevelObjectTests : Scene
{
  /// <summary>
  /// Creates a child at height y under the ladder with one FunctionTrigger for each trigger type,
  /// both aimed at the ladder. Each is named from side and type, e.g. OnBottomTriggerEnter and
  /// OnBottomTriggerExit for side Bottom.
  /// </summary>
  static GameObject Trigger(string name, Ladder ladder, float y, string side)
  {
    var trigger = Scenes.Make(name, ladder.transform);
    trigger.transform.position = new Vector3(0, y, 0);
    foreach (var type in new[] { FunctionTrigger.TriggerType.Enter, FunctionTrigger.TriggerType.Exit })
    {
      var forward = trigger.AddComponent<FunctionTrigger>();
      forward.target = ladder.gameObject;
      forward.type = type;
      forward.name = "On" + side + "Trigger" + type;
    }
    return trigger;
  }

  [Fact]
  public void LadderIsClimbedUpAndDown()
  {
    var player = Scenes.Player(Vector3.zero);
    var body = player.GetComponent<Collider>();
    var anim = player.GetComponent<Animator>();
    var ladderObject = Scenes.Make("Ladder");
    ladderObject.transform.rotation = Quaternion.Euler(-90, 0, 0);
    ladderObject.AddComponent<HighlightableObject>();
    var ladder = ladderObject.AddComponent<Ladder>();
    Scenes.Make("DownPoint", ladder.transform).transform.position = new Vector3(0, 3, 1);
    var bottom = Trigger("Bottom", ladder, 0, "Bottom");
    var top = Trigger("Top", ladder, 3, "Top");
    var highlight = ladder.GetComponent<HighlightableObject>();
    Host.Step(0.05f);

    // A click before the player stands at any trigger does not start a climb.
    ladder.SendMessage("OnMouseUp");
    Host.Step(0.05f, 20);
    Assert.False(player.manualMove);

    // A monster entering the bottom trigger neither highlights the ladder nor lets a click start a
    // climb.
    var monster = Scenes.Make("Monster", null, "Monster").AddComponent<Collider>();
    bottom.SendMessage("OnTriggerEnter", monster);
    Assert.False(highlight.on);
    ladder.SendMessage("OnMouseUp");
    Assert.False(player.manualMove);

    // The ladder is highlighted, and a click is accepted, only while the player is inside a
    // trigger. The accepted click clears the highlight and locks the player.
    bottom.SendMessage("OnTriggerEnter", body);
    Assert.True(highlight.on);
    bottom.SendMessage("OnTriggerExit", body);
    Assert.False(highlight.on);
    ladder.SendMessage("OnMouseUp");
    Assert.False(player.manualMove);
    bottom.SendMessage("OnTriggerEnter", body);
    ladder.SendMessage("OnMouseUp");
    Assert.False(highlight.on);
    Assert.True(player.manualMove);
    // After 2 s Take is 1, which means climbing up, with the player at height 0.825.
    Host.Step(0.05f, 40);
    Assert.Equal(1, anim.parameters["Take"]);
    Close(new Vector3(0, 0.825f, 0), player.transform.position);

    // Reaching the top trigger sets Take to 0 on the next step. Then, 1.25 s later, the player is
    // released at (0, 1.475, -0.3).
    top.SendMessage("OnTriggerEnter", body);
    Host.Step(0.05f);
    Assert.Equal(0, anim.parameters["Take"]);
    Host.Step(0.05f, 25);
    Assert.False(player.manualMove);
    Close(new Vector3(0, 1.475f, -0.3f), player.transform.position);

    // To climb down from near the top, a click walks the player to the DownPoint (0, 3, 1) within
    // 1 s. Take -1 then brings the player down to between y 2.6 and 2.8 in one more second, and
    // the bottom trigger ends the climb.
    player.transform.position = new Vector3(0, 3, 2);
    top.SendMessage("OnTriggerEnter", body);
    ladder.SendMessage("OnMouseUp");
    Host.Step(0.05f, 20);
    Assert.True((player.transform.position - new Vector3(0, 3, 1)).magnitude < 0.1f);
    Host.Step(0.05f, 20);
    Assert.Equal(-1, anim.parameters["Take"]);
    Assert.InRange(player.transform.position.y, 2.6f, 2.8f);
    bottom.SendMessage("OnTriggerEnter", body);
    Host.Step(0.05f, 2);
    Assert.Equal(0, anim.parameters["Take"]);
    Assert.False(player.manualMove);
  }

  [Fact]
  public void PressurePlateMovesItsTargetOnceForPlayerOrMonster()
  {
    var player = Scenes.Player(Vector3.zero);
    var rig = Scenes.Rig();
    rig.cameraSmooth = 30;
    var target = Scenes.Make("Door").transform;
    target.position = new Vector3(4, 0, 0);
    var plate = Scenes.Make("Plate");
    var anim = plate.AddComponent<Animator>();
    var button = plate.AddComponent<Button>();
    button.target = target;
    button.audioClip = new AudioClip();
    (button.isTranslate, button.position, button.isRotate, button.rotation) = (true, new Vector3(0, 2, 0), true, new Vector3(0, 90, 0));
    // 128 steps of 1/64 s give the rig 2 s to settle. back is the rig's backward direction, used
    // for the expected camera offsets.
    Host.Step(1 / 64f, 128);
    var back = rig.transform.rotation * new Vector3(0, 0, -1);

    // A press by the player plays the clip at the target's position and sets isPress.
    plate.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    Assert.Same(button.audioClip, AudioSource.lastClip);
    Assert.Equal(target.position, AudioSource.lastPosition);
    Assert.Equal(true, anim.parameters["isPress"]);
    // Timeline in 1/64 s steps: after 80 steps (1.25 s) the rig is 20 units back from the door,
    // which has not moved yet. After 48 more the door is partway up. After another 48 it is at (0,
    // 2, 0), turned 90 degrees about y, and the rig is 10 units behind the player again. isPress
    // clears within 32 more steps.
    Host.Step(1 / 64f, 80);
    Close(new Vector3(4, 0, 0) + back * 20, rig.transform.position);
    Close(new Vector3(4, 0, 0), target.position);
    Host.Step(1 / 64f, 48);
    Assert.InRange(target.position.y, 0.5f, 1.5f);
    Host.Step(1 / 64f, 48);
    Assert.Equal(new Vector3(0, 2, 0), target.position);
    Close(Quaternion.Euler(0, 90, 0), target.rotation);
    Close(player.transform.position + back * 10, rig.transform.position);
    Assert.Equal(true, anim.parameters["isPress"]);
    Host.Step(1 / 64f, 32);
    Assert.Equal(false, anim.parameters["isPress"]);

    // A second press still animates the plate, but the door, moved by hand to (5, 5, 5), stays
    // there, so the target moves only once.
    target.position = new Vector3(5, 5, 5);
    plate.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    Assert.Equal(true, anim.parameters["isPress"]);
    Host.Step(1 / 64f, 256);
    Assert.Equal(new Vector3(5, 5, 5), target.position);
    Assert.Equal(false, anim.parameters["isPress"]);

    var other = Scenes.Make("Plate2").AddComponent<Button>();
    other.gameObject.AddComponent<Animator>();
    other.target = target;
    (other.isTranslate, other.position) = (true, Vector3.zero);
    Host.Step();
    // A crate's collider presses the second plate, yet that plate's target is not moved.
    other.SendMessage("OnTriggerEnter", Scenes.Make("Crate").AddComponent<BoxCollider>());
    Assert.Equal(true, other.GetComponent<Animator>().parameters["isPress"]);
    Host.Step(1 / 64f, 256);
    Assert.Equal(new Vector3(5, 5, 5), target.position);
  }

  [Fact]
  public void KillZoneDestroysWhatEntersAndReloadsForThePlayer()
  {
    var player = Scenes.Player(Vector3.zero);
    var bystander = Scenes.Make("Bystander");
    var crate = Scenes.Make("Crate").AddComponent<BoxCollider>();
    var zone = Scenes.Make("KillZone").AddComponent<Remover>();
    Host.Step();

    // A crate that enters is destroyed, while the bystander remains.
    zone.SendMessage("OnTriggerEnter", crate);
    Host.Step();
    Assert.True(crate == null);
    Assert.False(bystander == null);

    // When the player enters, level scTest is loaded, after which the bystander no longer exists.
    zone.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    Host.Step();
    Assert.Equal("scTest", Application.loadedLevelName);
    Assert.True(bystander == null);
  }
}
