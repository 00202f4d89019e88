/*
 * Tests the click, message, delay, volume, function and highlight triggers. Each fires an animator
 * flag, a method call, an activation change, an instantiation, a destruction or a level load on a
 * target. Probe counts the method calls, and the Animator's parameters record the flags.
 */
using UnityEngine;
using Xunit;

public class TriggerTests : Scene
{
  /// <summary>
  /// Builds a named object with an Animator and a Probe and returns all three.
  /// </summary>
  static (GameObject, Animator, Probe) Target(string name)
  {
    var target = Scenes.Make(name);
    return (target, target.AddComponent<Animator>(), target.AddComponent<Probe>());
  }

  [Fact]
  public void ClickTriggerAndBroadcastMessengerActOnTheirTargets()
  {
    var (target, anim, probe) = Target("Target");
    var click = Scenes.Make("Click").AddComponent<ClickTrigger>();
    (click.type, click.target, click.name) = (ClickTrigger.TriggerType.Animator, target, "Open");
    var own = Scenes.Make("Own").AddComponent<ClickTrigger>();
    var ownProbe = own.gameObject.AddComponent<Probe>();
    (own.type, own.name) = (ClickTrigger.TriggerType.Function, "Hit");
    Host.Step();
    click.SendMessage("OnMouseUp");
    own.SendMessage("OnMouseUp");
    Assert.Equal(true, anim.parameters["Open"]);
    Assert.Equal(1, ownProbe.calls);
    click.type = ClickTrigger.TriggerType.Move;
    anim.parameters.Clear();
    // The Move type sets no animator flag.
    click.SendMessage("OnMouseUp");
    Assert.Empty(anim.parameters);

    var child = Scenes.Make("Child", target.transform).AddComponent<Probe>();
    var broadcast = Scenes.Make("Broadcast").AddComponent<BroadcastMessenger>();
    (broadcast.target, broadcast.function) = (target, "Hit");
    broadcast.SendMessage("OnClick");
    // BroadcastMessenger reaches both the target and its child, once each.
    Assert.Equal((1, 1), (probe.calls, child.calls));
  }

  [Fact]
  public void ClickEventRunsItsActionAfterAFixedStepAndTheDelay()
  {
    Scenes.MainCamera();
    var (target, anim, probe) = Target("Target");
    void Click(OnClickEvent.EventType type, Transform t, string name = "")
    {
      var e = Scenes.Make("Click").AddComponent<OnClickEvent>();
      (e.eventType, e.target, e.name, e.delay) = (type, t, name, 0.5f);
      // One 0.1 s step runs before each click, so the component has started.
      Host.Step(0.1f);
      e.SendMessage("OnClick");
    }

    Click(OnClickEvent.EventType.Deactive, target.transform);
    // With a 0.5 s delay the target is still active at 0.4 s and is off by 0.6 s, one step past
    // the delay.
    Host.Step(0.1f, 4);
    Assert.True(target.activeSelf);
    Host.Step(0.1f, 2);
    Assert.False(target.activeSelf);
    Click(OnClickEvent.EventType.Active, target.transform);
    Click(OnClickEvent.EventType.Animation, target.transform, "Open");
    Click(OnClickEvent.EventType.Function, target.transform, "Hit");
    // With a null target, Deactive and Animation leave the target unchanged, so "Close" is never
    // set.
    Click(OnClickEvent.EventType.Deactive, null);
    Click(OnClickEvent.EventType.Animation, null, "Close");
    Host.Step(0.1f, 6);
    Assert.True(target.activeSelf);
    Assert.Equal(true, anim.parameters["Open"]);
    Assert.False(anim.parameters.ContainsKey("Close"));
    Assert.Equal(1, probe.calls);

    // The load waits the delay and then a fade: still "scTest" after 1.0 s, "scLevel2" by 1.6 s.
    Click(OnClickEvent.EventType.LoadLevel, null, "scLevel2");
    Host.Step(0.1f, 10);
    Assert.Equal("scTest", Application.loadedLevelName);
    Host.Step(0.1f, 6);
    Assert.Equal("scLevel2", Application.loadedLevelName);
    Scenes.MainCamera();
    var bystander = Scenes.Make("Bystander");
    // An empty level name keeps the name "scLevel2", yet the bystander is destroyed, so the
    // current scene is loaded again.
    Click(OnClickEvent.EventType.LoadLevel, null);
    Host.Step(0.1f, 15);
    Assert.Equal("scLevel2", Application.loadedLevelName);
    Assert.True(bystander == null);
  }

  [Fact]
  public void DelayedEventRunsAFixedStepAndTheDelayAfterItsStart()
  {
    var (target, anim, _) = Target("Target");
    var delayed = Scenes.Make("Delayed").AddComponent<DelayedEvent>();
    (delayed.eventType, delayed.target, delayed.delay) = (DelayedEvent.EventType.Deactive, target.transform, 0.5f);
    var noTarget = Scenes.Make("NoTarget").AddComponent<DelayedEvent>();
    (noTarget.eventType, noTarget.name) = (DelayedEvent.EventType.Animation, "Open");
    // The delay counts from the component's start: at 0.5 s the target is still active, at 0.6 s
    // it is off.
    Host.Step(0.1f, 5);
    Assert.True(target.activeSelf);
    Host.Step(0.1f);
    Assert.False(target.activeSelf);
    // A DelayedEvent with no target sets no flag on this animator.
    Assert.Empty(anim.parameters);
  }

  [Fact]
  public void EventTriggerActsOnEnterOrExitAfterTheDelay()
  {
    var (target, anim, probe) = Target("Target");
    target.transform.position = new Vector3(1, 2, 3);
    target.transform.rotation = Quaternion.Euler(0, 90, 0);
    var toggled = Scenes.Make("Toggled");
    var victim = Scenes.Make("Victim");
    var prefab = Host.Prefab("Coin");
    prefab.AddComponent<Star>();
    EventTrigger Volume(EventTrigger.EventType type, EventTrigger.CollisionType when, GameObject t, string name = "", float delay = 0)
    {
      var e = Scenes.Make("Volume").AddComponent<EventTrigger>();
      (e.eventType, e.collisionType, e.target, e.name, e.delay, e.prefab) = (type, when, t?.transform, name, delay, prefab.transform);
      return e;
    }

    var toggle = Volume(EventTrigger.EventType.Active, EventTrigger.CollisionType.Exit, toggled);
    // The Active type with Exit ignores enter and flips activeSelf on each exit: on, then off,
    // then on.
    toggle.SendMessage("OnTriggerEnter");
    Assert.True(toggled.activeSelf);
    toggle.SendMessage("OnTriggerExit");
    Assert.False(toggled.activeSelf);
    toggle.SendMessage("OnTriggerExit");
    Assert.True(toggled.activeSelf);

    Volume(EventTrigger.EventType.Animation, EventTrigger.CollisionType.Enter, target, "Open", 0.5f).SendMessage("OnTriggerEnter");
    Host.Step(0.1f, 4);
    Assert.Empty(anim.parameters);
    Host.Step(0.1f, 2);
    Assert.Equal(true, anim.parameters["Open"]);

    Volume(EventTrigger.EventType.Function, EventTrigger.CollisionType.Enter, target, "Hit").SendMessage("OnTriggerEnter");
    // A Function volume with a null target calls nothing, so the count stays 1.
    Volume(EventTrigger.EventType.Function, EventTrigger.CollisionType.Enter, null, "Hit").SendMessage("OnTriggerEnter");
    Assert.Equal(1, probe.calls);

    // Instantiate places a copy of the prefab at the target's position (1, 2, 3) and rotation (0,
    // 90, 0).
    Volume(EventTrigger.EventType.Instantiate, EventTrigger.CollisionType.Enter, target).SendMessage("OnTriggerEnter");
    var coin = Object.FindObjectOfType<Star>().transform;
    Close(new Vector3(1, 2, 3), coin.position);
    Close(Quaternion.Euler(0, 90, 0), coin.rotation);

    var destroy = Volume(EventTrigger.EventType.Destroy, EventTrigger.CollisionType.Enter, victim);
    destroy.SendMessage("OnTriggerEnter");
    // Destroy takes effect after a frame. The stored target then reads null, and a second enter
    // must not throw.
    Host.Step();
    Assert.True(victim == null);
    Assert.Null(destroy.target);
    destroy.SendMessage("OnTriggerEnter");
  }

  [Fact]
  public void FunctionTriggerPassesTheColliderOnItsOwnContactOnly()
  {
    var (target, _, probe) = Target("Ladder");
    var enter = Scenes.Make("Enter").AddComponent<FunctionTrigger>();
    (enter.target, enter.name, enter.type) = (target, "Hit", FunctionTrigger.TriggerType.Enter);
    var exit = Scenes.Make("Exit").AddComponent<FunctionTrigger>();
    (exit.target, exit.name, exit.type) = (target, "Hit", FunctionTrigger.TriggerType.Exit);
    var body = Scenes.Make("Body").AddComponent<BoxCollider>();

    // Each FunctionTrigger reacts only to its own contact type. The mismatched calls here leave
    // the count at 0.
    enter.SendMessage("OnTriggerExit", body);
    exit.SendMessage("OnTriggerEnter", body);
    Assert.Equal(0, probe.calls);
    enter.SendMessage("OnTriggerEnter", body);
    exit.SendMessage("OnTriggerExit", body);
    Assert.Equal(2, probe.calls);
    // The collider is passed as the method argument.
    Assert.Same(body, probe.last);
  }

  [Fact]
  public void HighlightIsAlwaysOnOrFollowsTheMouse()
  {
    var always = Scenes.Make("Always").AddComponent<Highlighting>();
    (always.always, always.color) = (true, Color.cyan);
    var hover = Scenes.Make("Hover").AddComponent<Highlighting>();
    Host.Step();
    var (a, h) = (always.GetComponent<HighlightableObject>(), hover.GetComponent<HighlightableObject>());
    Assert.True(a.on);
    Assert.Equal(Color.cyan, a.color);
    // always stays on with its given colour even on mouse exit.
    always.SendMessage("OnMouseExit");
    Assert.True(a.on);

    Assert.False(h.on);
    // A hover highlight turns on with the mouse, in the default yellow.
    hover.SendMessage("OnMouseEnter");
    Assert.True(h.on);
    Assert.Equal(Color.yellow, h.color);
    hover.SendMessage("OnMouseExit");
    Assert.False(h.on);
  }
}
