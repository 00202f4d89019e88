/*
 * Tests the camera rig. It blends between a perspective 3D view and an orthographic 2D view, and
 * that switch also sets a shader global, light shadows and SSAO. Buttons, a switcher and a portal
 * all call the switch. The rig follows, zooms and focuses, CameraFollow smooths its motion, and a
 * fade quad gates level loads. Background is drawn to fill the screen height.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ViewTests : Scene
{
  /// <summary>
  /// Compares all 16 entries within 0.01.
  /// </summary>
  static void Same(Matrix4x4 expected, Matrix4x4 actual)
  {
    for (var i = 0; i < 16; i++) Close(expected[i], actual[i]);
  }

  [Fact]
  public void SwitchViewBlendsBetween3DAnd2D()
  {
    var player = Scenes.Player(Vector3.zero);
    var rig = Scenes.Rig();
    var camera = rig.GetComponent<Camera>();
    Host.Step();
    // The scene opens nearly black because of a fade-in, which is gone by frame 70.
    Assert.True(GL.lastColor.a > 0.9f);
    Host.Step(1 / 60f, 70);
    Close(Quaternion.Euler(45, 45, 0), rig.transform.rotation);
    Assert.True(PerspectiveManager.is3D);
    // In 3D: 60° perspective at 1920/1080, _Reality 0, shadow strength 0.25, SSAO attenuation 2.
    Same(Matrix4x4.Perspective(60, 1920 / 1080f, 0.3f, 1000), camera.projectionMatrix);
    Assert.Equal(0, Shader.globalFloats["_Reality"]);
    Assert.Equal(0.25f, GameObject.FindWithTag("CommonLight").light.shadowStrength);
    Assert.Equal(2, rig.GetComponent<SSAOEffect>().m_OcclusionAttenuation);
    Assert.True(GL.lastFrame < Host.frame);

    rig.switchView(Vector3.zero, true);
    Host.Step(1 / 60f, 30);
    Assert.True(PerspectiveManager.is3D);
    // The 2D switch is still 3D after 30 frames and finished by 70.
    Host.Step(1 / 60f, 40);
    Assert.False(PerspectiveManager.is3D);
    Close(Quaternion.identity, rig.transform.rotation);
    // In 2D: orthographic half-height 5 with width scaled by aspect, _Reality 1, no shadows, no
    // SSAO. The static axes match the rig.
    Same(Matrix4x4.Ortho(-5 * 1920 / 1080f, 5 * 1920 / 1080f, -5, 5, 0.3f, 1000), camera.projectionMatrix);
    Assert.Equal(1, Shader.globalFloats["_Reality"]);
    Assert.Equal(0, GameObject.FindWithTag("CommonLight").light.shadowStrength);
    Assert.Equal(0, rig.GetComponent<SSAOEffect>().m_OcclusionAttenuation);
    Assert.Equal((rig.transform.forward, rig.transform.up, rig.transform.right), (PerspectiveManager.forward, PerspectiveManager.up, PerspectiveManager.right));

    rig.switchView(Vector3.zero, true);
    Host.Step(1 / 60f, 30);
    // Switching back to 3D halfway through a 2D blend still ends in 3D at (45, 45, 0).
    rig.switchView(new Vector3(45, 45, 0), false);
    Host.Step(1 / 60f, 40);
    Assert.True(PerspectiveManager.is3D);
    Host.Step(1 / 60f, 30);
    Close(Quaternion.Euler(45, 45, 0), PerspectiveManager.rotation);
  }

  [Fact]
  public void SwitcherButtonsMessageAndPortalSwitchTheView()
  {
    var player = Scenes.Player(Vector3.zero).GetComponent<Collider>();
    var rig = Scenes.Rig();
    var switcher = Scenes.Make("Switcher").AddComponent<PerspectiveSwitcher>();
    switcher.transform.rotation = Quaternion.Euler(0, 90, 0);
    var portal = Scenes.Make("Portal").AddComponent<Potal>();
    portal.angle = new Vector3(30, 60, 0);
    Host.Step(1 / 60f, 70);

    Host.Press("To 2D(0,0,0)");
    Host.Step(1 / 60f, 70);
    Assert.False(PerspectiveManager.is3D);
    Host.Press("To 3D(45,45,0)");
    Host.Step(1 / 60f, 70);
    Assert.True(PerspectiveManager.is3D);
    // The switcher goes to 2D using its own rotation of (0, 90, 0).
    switcher.SendMessage("switchView");
    Host.Step(1 / 60f, 70);
    Assert.False(PerspectiveManager.is3D);
    Close(Quaternion.Euler(0, 90, 0), rig.transform.rotation);

    rig.switchView(new Vector3(45, 45, 0), false);
    Host.Step(1 / 60f, 70);
    var box = Scenes.Make("Box").AddComponent<BoxCollider>();
    // A non-player collider passing through the portal switches nothing.
    portal.SendMessage("OnTriggerEnter", box);
    portal.SendMessage("OnTriggerExit", box);
    Host.Step(1 / 60f, 70);
    Assert.True(PerspectiveManager.is3D);

    // The player passing through from 3D gets a 2D view with identity rotation.
    portal.SendMessage("OnTriggerEnter", player);
    portal.SendMessage("OnTriggerExit", player);
    Host.Step(1 / 60f, 70);
    Assert.False(PerspectiveManager.is3D);
    Close(Quaternion.identity, rig.transform.rotation);

    portal.SendMessage("OnTriggerEnter", player);
    // Releasing UpArrow inside the portal makes the exit switch to 3D at the portal's angle (30,
    // 60, 0).
    Host.KeyUp(KeyCode.UpArrow);
    Host.Step(1 / 60f, 70);
    portal.SendMessage("OnTriggerExit", player);
    Host.Step(1 / 60f, 70);
    Assert.True(PerspectiveManager.is3D);
    Close(Quaternion.Euler(30, 60, 0), rig.transform.rotation);
  }

  [Fact]
  public void CameraFollowsZoomsAndFocuses()
  {
    var player = Scenes.Player(Vector3.zero).transform;
    var rig = Scenes.Rig();
    rig.offset = new Vector3(0, 1, 0);
    Host.Step(1 / 60f, 70);
    var back = rig.transform.rotation * new Vector3(0, 0, -1);

    player.position = new Vector3(3, 0, 0);
    var from = rig.transform.position;
    Host.Step(0.1f);
    // In one 0.1 s frame the rig moves halfway toward a point 10 units back from the player plus
    // offset.
    Close(Vector3.Lerp(from, player.position + back * 10 + rig.offset, 0.5f), rig.transform.position);

    // Each Z release toggles the distance between 10 and 50.
    Host.KeyUp(KeyCode.Z);
    Host.Step(1 / 60f, 200);
    Close(player.position + back * 50 + rig.offset, rig.transform.position);
    Host.KeyUp(KeyCode.Z);
    Host.Step(1 / 60f, 200);
    Close(player.position + back * 10 + rig.offset, rig.transform.position);

    // focusOn targets a point instead of the player, and focusOff returns to the player.
    rig.focusOn(new Vector3(0, 5, 0));
    Host.Step(1 / 60f, 200);
    Close(new Vector3(0, 5, 0) + back * 10 + rig.offset, rig.transform.position);
    rig.focusOff();
    Host.Step(1 / 60f, 200);
    Close(player.position + back * 10 + rig.offset, rig.transform.position);

    var follow = Scenes.Make("Follow").AddComponent<CameraFollow>();
    follow.offset = new Vector3(0, 2, -4);
    follow.smooth = 5;
    Host.Step(0.1f);
    // With smooth 5, a 0.1 s frame lerps by 5 × 0.1 = 0.5 and a 0.2 s frame lerps by 1.0, reaching
    // the target.
    Close(Vector3.Lerp(Vector3.zero, player.position + follow.offset, 0.5f), follow.transform.position);
    Host.Step(0.2f);
    Close(player.position + follow.offset, follow.transform.position);
  }

  [Fact]
  public void FadeDrawsAQuadUntilItEndsAndLevelLoadsAfterIt()
  {
    var main = Scenes.Make("Main Camera", null, "MainCamera");
    var fade = CameraFade.instance;
    Assert.Same(main, fade.gameObject);
    fade.material = new Material();
    Host.Step(0.25f);

    // Fading from opaque black to clear over 1 s gives alpha 0.5 at 0.5 s. The quad spans viewport
    // 0 to 1.
    fade.fade(Color.black, new Color(0, 0, 0, 0), 1);
    Host.Step(0.25f, 2);
    Close(0.5f, GL.lastColor.a);
    Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) }, GL.lastVertices);
    Host.Step(0.25f, 3);
    // By 1.25 s the fade has ended and no quad is drawn.
    Assert.True(GL.lastFrame < Host.frame);

    var fadeIn = Scenes.MainCamera().GetComponent<CameraFade>();
    fadeIn.awakeWithFade = true;
    Host.Step(0.25f);
    // awakeWithFade starts opaque, so alpha is 0.75 after 0.25 s.
    Close(0.75f, GL.lastColor.a);

    LevelManager.instance.loadLevel("scLevel3");
    Host.Step(0.25f, 3);
    // loadLevel fades out first: still "scTest" at 0.75 s, loaded when alpha reaches 1 at 1.0 s.
    Assert.Equal("scTest", Application.loadedLevelName);
    Host.Step(0.25f);
    Close(1, GL.lastColor.a);
    Assert.Equal("scLevel3", Application.loadedLevelName);
  }

  [Fact]
  public void BackgroundFillsTheScreenHeightCentred()
  {
    var camera = Scenes.Make("Camera");
    camera.AddComponent<Camera>();
    var background = camera.AddComponent<Background>();
    background.background = new Texture2D(1024, 768);
    Host.Step();
    var r = Graphics.lastRect;
    // A 1024×768 texture scaled to 1080 high is 1440 wide, centred at x (1920 − 1440)/2 = 240, and
    // drawn from y 1080 with height −1080.
    Assert.Equal((240f, 1080f, 1440f, -1080f), (r.x, r.y, r.width, r.height));
    Assert.Same(background.background, Graphics.lastTexture);
  }
}
