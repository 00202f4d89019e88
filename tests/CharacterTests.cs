/*
 * Drives a player and a patrolling monster in front of a camera rig, in 3D and in 2D, and checks
 * their positions, facing and animator parameters after timed steps. Each test builds its scene
 * with the Scenes helpers and lets the rig finish a view switch through RigIn. It then sets input
 * axes, sends messages or calls controller methods, steps time and compares the results with Close
 * or Assert.
 */
using UnityEngine;
using Xunit;

public class CharacterTests : Scene
{
  // The rig after its switch to 3D, or after a further switch to 2D.
  static PerspectiveManager RigIn(bool is3D)
  {
    var rig = Scenes.Rig();
    // Runs 70 steps of 1/60 s, about 1.17 s, so the switch has finished before any check.
    Host.Step(1 / 60f, 70);
    if (!is3D) To2D(rig);
    return rig;
  }

  static void To2D(PerspectiveManager rig)
  {
    rig.switchView(Vector3.zero, true);
    Host.Step(1 / 60f, 70);
  }

  /// <summary>
  /// The depth tests use a box 10 wide and 2 deep centred at z 4, so its near face is at z 3.
  /// </summary>
  static BoxCollider Box(Vector3 center, Vector3 size)
  {
    var box = Scenes.Make("Box").AddComponent<BoxCollider>();
    box.transform.position = center;
    box.size = size;
    return box;
  }

  [Fact]
  public void PlayerMovesAlongTheCameraAxes()
  {
    var player = Scenes.Player(Vector3.zero);
    var anim = player.GetComponent<Animator>();
    var rig = RigIn(true);
    var right = PerspectiveManager.right;

    // Full right input for one 0.1 s step should move the player 0.5 units along the camera right
    // (5 units per second), set Speed to 25 and turn the player to face that way.
    Host.SetAxis("Horizontal", 1);
    var from = player.transform.position;
    Host.Step(0.1f);
    Close(from + right * 0.5f, player.transform.position);
    Close(25, (float)anim.parameters["Speed"]);
    Close(right, player.transform.forward);

    // With forward input added, the player moves 0.5 along each camera axis in the step, and its
    // facing stays level.
    Host.SetAxis("Vertical", 1);
    from = player.transform.position;
    Host.Step(0.1f);
    Close(from + (right + PerspectiveManager.forward) * 0.5f, player.transform.position);
    Assert.Equal(0, player.transform.forward.y, 0.001f);

    // With manualMove set, five 0.1 s steps must leave the player where it was, even though both
    // axes are still held.
    player.manualMove = true;
    from = player.transform.position;
    Host.Step(0.1f, 5);
    Close(from, player.transform.position);

    player.manualMove = false;
    // Vertical stays at 1 here, so in 2D that input alone must produce no movement.
    Host.SetAxis("Horizontal", 0);
    To2D(rig);
    from = player.transform.position;
    Host.Step(0.1f, 5);
    Close(from, player.transform.position);
  }

  [Fact]
  public void PlayerDepthSnapsToTheBoxBehindItsCheckIn2DOnly()
  {
    var player = Scenes.Player(Vector3.zero).transform;
    var box = Box(new Vector3(0, -1, 4), new Vector3(10, 1, 2));
    var rig = RigIn(true);
    Assert.Equal(0, player.position.z);

    // A small box between the player and the far box keeps the depth at 0 after the switch to 2D.
    var between = Box(new Vector3(0, -0.5f, 0), new Vector3(1, 0.2f, 1));
    To2D(rig);
    Assert.Equal(0, player.position.z);

    // Once that box is gone, two frames are enough: the player lands at z 3.25, which is 0.25 past
    // the far box's near face at z 3 (centre 4 minus half-depth 1).
    Object.Destroy(between.gameObject);
    Host.Step(1 / 60f, 2);
    Close(3.25f, player.position.z);
  }

  [Fact]
  public void PlayerStunsCheersAndIsForcedToMove()
  {
    var player = Scenes.Player(Vector3.zero);
    var anim = player.GetComponent<Animator>();
    var rig = RigIn(true);

    player.stun();
    Assert.Equal(true, anim.parameters["Fright"]);
    // The stun lock lasts between 1.1 s and 1.3 s: it is still on after eleven 0.1 s steps and off
    // after two more. The exult below is checked the same way.
    Host.Step(0.1f, 11);
    Assert.True(player.manualMove);
    Host.Step(0.1f, 2);
    Assert.False(player.manualMove);

    player.exult();
    Assert.Equal(true, anim.parameters["Exult"]);
    var toViewer = -PerspectiveManager.forward;
    Close(new Vector3(toViewer.x, 0, toViewer.z).normalized, player.transform.forward);
    Host.Step(0.1f, 11);
    Assert.True(player.manualMove);
    Host.Step(0.1f, 2);
    Assert.False(player.manualMove);

    var from = player.transform.position;
    // forceMove takes effect without a step: the player should be 0.1 of the vector further on,
    // and Speed should equal the vector's length, 5 for (3, 0, 4).
    player.forceMove(new Vector3(3, 0, 4));
    Close(from + new Vector3(3, 0, 4) * 0.1f, player.transform.position);
    Assert.Equal(5f, anim.parameters["Speed"]);
  }

  static MonsterController Monster(Vector3 position, params Vector3[] destinations)
  {
    var monster = Scenes.Make("Monster", null, "Monster");
    monster.transform.position = position;
    monster.AddComponent<CharacterController>();
    monster.AddComponent<Animator>();
    Scenes.Make("frontCheck", monster.transform).transform.localPosition = new Vector3(0, 0, 0.5f);
    Scenes.Make("groundCheck", monster.transform).transform.localPosition = new Vector3(0, -1, 0);
    var controller = monster.AddComponent<MonsterController>();
    controller.destinations = destinations;
    controller.restTime = 1;
    controller.speed = 2;
    return controller;
  }

  [Fact]
  public void MonsterPatrolsRestsAndBellowsAtThePlayer()
  {
    var player = Scenes.Player(new Vector3(0, 0, -5));
    RigIn(true);
    var monster = Monster(Vector3.zero, new Vector3(2, 0, 0), Vector3.zero);
    var anim = monster.GetComponent<Animator>();
    // With restTime 1 and speed 2 a leg of 2 units takes 1 s of rest plus 1 s of walking. The
    // monster is still at the start after 0.5 s, and at (2, 0, 0) facing right with Speed 0 after
    // 2.5 s. Each 126-frame wait (2.1 s) covers one leg.
    Host.Step(1 / 60f, 30);
    Close(Vector3.zero, monster.transform.position);
    Host.Step(1 / 60f, 120);
    Assert.True((monster.transform.position - new Vector3(2, 0, 0)).magnitude <= 0.1f);
    Assert.Equal(0f, anim.parameters["Speed"]);
    Close(Vector3.right, monster.transform.forward);
    Host.Step(1 / 60f, 126);
    Assert.True(monster.transform.position.magnitude <= 0.1f);
    Host.Step(1 / 60f, 126);
    Assert.True((monster.transform.position - new Vector3(2, 0, 0)).magnitude <= 0.1f);

    // About 0.83 s later the monster should be partway along a leg, x between 0.3 and 1.7, when
    // the player's collider enters its trigger.
    Host.Step(1 / 60f, 50);
    var stopped = monster.transform.position;
    Assert.InRange(stopped.x, 0.3f, 1.7f);
    // The bellow turns monster and player to face each other on the ground plane and locks the
    // player. The monster then holds still for 2 s and reaches the origin within 1.5 s more.
    monster.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    Assert.Equal(true, anim.parameters["Bellow"]);
    Assert.True(player.manualMove);
    var toPlayer = player.transform.position - stopped;
    Close(new Vector3(toPlayer.x, 0, toPlayer.z).normalized, monster.transform.forward);
    Close(-new Vector3(toPlayer.x, 0, toPlayer.z).normalized, player.transform.forward);
    Host.Step(1 / 60f, 120);
    Close(stopped, monster.transform.position);
    Host.Step(1 / 60f, 90);
    Assert.True(monster.transform.position.magnitude <= 0.1f);
  }

  [Fact]
  public void MonsterIn2DWalksOnlyAlongTheCameraRightAndSnapsItsDepth()
  {
    Scenes.Player(new Vector3(0, 0, -5));
    RigIn(false);
    Box(new Vector3(0, -1, 4), new Vector3(10, 1, 2));
    // The destination asks for z 3, but in 2D only x is followed, and z snaps to 3.25 in front of
    // the box, as for the player.
    var monster = Monster(Vector3.zero, new Vector3(2, 0, 3));
    Host.Step(1 / 60f, 140);
    Assert.True(System.Math.Abs(monster.transform.position.x - 2) <= 0.1f);
    Close(3.25f, monster.transform.position.z);
  }
}
