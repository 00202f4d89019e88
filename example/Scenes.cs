using System.Linq;
using UnityEngine;

// The host's part: Unity would load these scenes from files; here they are built in code from the
// real scripts.
public static class Scenes
{
  public static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
  {
    var g = new GameObject(name) { tag = tag };
    if (parent != null) g.transform.parent = parent;
    return g;
  }

  // A camera tagged MainCamera that can fade the screen.
  public static GameObject MainCamera()
  {
    var camera = Make("Main Camera", null, "MainCamera");
    camera.AddComponent<Camera>();
    camera.AddComponent<CameraFade>().material = new Material();
    return camera;
  }

  // scMain: the camera and five stage cards, each with three stars, three states and a chain.
  public static StageCard[] MainMenu()
  {
    MainCamera();
    return Enumerable.Range(1, 5).Select(n =>
    {
      var card = Make("Stage" + n).AddComponent<StageCard>();
      card.stageNumber = n;
      card.stars = new[] { "star1", "star2", "star3" }.Select(s => Make(s, card.transform)).ToArray();
      card.states = new[] { "Lock", "Play", "Clear" }.Select(s => Make(s, card.transform)).ToArray();
      card.chain = Make("chain", card.transform);
      return card;
    }).ToArray();
  }

  // What a card shows: its state child, its stars and its chain.
  public static string Shown(StageCard card)
  {
    var state = card.states.Select((g, i) => g.activeSelf ? ((StageData.State)i).ToString() : null).Single(s => s != null);
    var stars = card.stars.Count(g => g.activeSelf);
    return $"{state}, {stars} stars, chain {(card.chain.activeSelf ? "on" : "off")}";
  }

  // A player tagged Player with its checks in front of and below it.
  public static PlayerController Player(Vector3 position)
  {
    var player = Make("Player", null, "Player");
    player.transform.position = position;
    player.AddComponent<Animator>();
    Make("frontCheck", player.transform).transform.localPosition = new Vector3(0, 0, 0.5f);
    Make("groundCheck", player.transform).transform.localPosition = new Vector3(0, -1, 0);
    var controller = player.AddComponent<PlayerController>();
    controller.speed = 250;
    return controller;
  }

  // The camera rig of a level: a light tagged CommonLight and the main camera with SSAO and the
  // perspective manager. A PlayerController must be in the scene first.
  public static PerspectiveManager Rig()
  {
    Make("Light", null, "CommonLight").AddComponent<Light>();
    var camera = MainCamera();
    camera.AddComponent<SSAOEffect>();
    var rig = camera.AddComponent<PerspectiveManager>();
    rig.distance = 10;
    rig.cameraSmooth = 5;
    rig.switchLeadTime = 1;
    return rig;
  }

  // A level: the player at the origin, the rig, and an EndPoint for the level.
  public static EndPoint Level(int number)
  {
    Player(Vector3.zero);
    Rig();
    var end = Make("EndPoint").AddComponent<EndPoint>();
    end.transform.position = new Vector3(10, 0, 0);
    end.currentLevel = number;
    return end;
  }
}
