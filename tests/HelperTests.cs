/*
 * Checks small UI and scene helpers one at a time: a speech bubble spawned over an NPC, a wobbling
 * button scale, particle auto-destroy, a vector Abs extension, a screenshot on a key press, mesh
 * combining, sorting-layer propagation and a raycast pointer. Each test builds objects with Scenes
 * and Host, advances time with Host.Step, and checks scales, positions, label text and whether
 * objects still exist. A destroyed object is detected by comparing the kept reference with null.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : Scene
{
  [Fact]
  public void SpeechBubbleOpensOverItsOwnerTypesAndCloses()
  {
    var camera = Scenes.Make("Camera", null, "MainCamera");
    camera.AddComponent<Camera>().projectionMatrix = Matrix4x4.Ortho(-20, 20, -20, 20, 0.3f, 1000);
    camera.AddComponent<UICamera>();
    var prefab = Host.Prefab("MessageBox");
    var pop = prefab.AddComponent<PopEffect>();
    (pop.maxScale, pop.time) = (1.5f, 0.5f);
    prefab.AddComponent<MessageBox>().hideTime = 1;
    Scenes.Make("Label", prefab.transform).AddComponent<UILabel>();
    var npc = Scenes.Make("NPC");
    npc.transform.position = new Vector3(0, 10, 0);
    // The renderer's bounds centre (0, 11, 0) differs from the NPC position (0, 10, 0), and the
    // bubble is expected at the bounds centre.
    npc.AddComponent<MeshRenderer>().bounds = new Bounds(new Vector3(0, 11, 0), new Vector3(1, 2, 1));
    var messenger = npc.AddComponent<Messenger>();
    (messenger.prefab, messenger.messages) = (prefab.GetComponent<MessageBox>(), new[] { "Hi", "Bye" });
    Host.Step(0.05f);

    messenger.SendMessage("OnMouseUp");
    messenger.SendMessage("OnMouseUp");
    var box = UnityEngine.Object.FindObjectOfType<MessageBox>();
    var label = box.GetComponentInChildren<UILabel>();
    // The pop runs with maxScale 1.5 and time 0.5, in 0.05 s steps: scale 0 after the first step,
    // 1.5 after six steps (0.3 s), and back to 1 after twelve (0.6 s).
    Host.Step(0.05f);
    Close(0, box.transform.localScale.x);
    Close(new Vector3(0, 11, 0), box.transform.position);
    Host.Step(0.05f, 5);
    Close(1.5f, box.transform.localScale.x);
    Host.Step(0.05f, 6);
    Close(1, box.transform.localScale.x);
    // The text is typed one character at a time: "H" at 0.6 s and the whole "Hi" two steps later.
    Assert.Equal("H", label.text);
    Host.Step(0.05f, 2);
    Assert.Equal("Hi", label.text);
    // Next shows the following message. Calling it past the last one pops the bubble back up to
    // 1.5 within 0.25 s, and the bubble is destroyed 0.3 s after that.
    box.Next();
    Host.Step(0.05f, 6);
    Assert.Equal("Bye", label.text);
    box.Next();
    Host.Step(0.05f, 5);
    Close(1.5f, box.transform.localScale.x);
    Host.Step(0.05f, 6);
    Assert.True(UnityEngine.Object.FindObjectOfType<MessageBox>() == null);

    messenger.SendMessage("OnMouseUp");
    box = UnityEngine.Object.FindObjectOfType<MessageBox>();
    Host.Step(0.05f, 16);
    // A hover at 0.8 s keeps the bubble open at scale 1 for another 0.8 s, and it is gone 0.8 s
    // after that.
    box.SendMessage("OnHover");
    Host.Step(0.05f, 16);
    Assert.Equal(1, box.transform.localScale.x);
    Host.Step(0.05f, 16);
    Assert.True(box == null);

    // A longer text is fully shown by 2.5 s, and the bubble closes on its own within 1.5 s more,
    // with hideTime 1.
    messenger.messages = new[] { "Hello there, friend" };
    messenger.SendMessage("OnMouseUp");
    box = UnityEngine.Object.FindObjectOfType<MessageBox>();
    Host.Step(0.05f, 50);
    Assert.Equal("Hello there, friend", box.GetComponentInChildren<UILabel>().text);
    Host.Step(0.05f, 30);
    Assert.True(box == null);
  }

  [Fact]
  public void JellyButtonWobblesHarderAfterAPress()
  {
    var button = Scenes.Make("Button");
    button.transform.localScale = new Vector3(2, 2, 2);
    var jelly = button.AddComponent<UIButtonScaleJelly>();
    // Measures how far the x and y scales are from the base 2, so the wobble is read apart from z.
    float Wobble() => new Vector3(button.transform.localScale.x - 2, button.transform.localScale.y - 2, 0).magnitude;
    // At rest the wobble is 0.07 on x and y after three 0.01 s steps, with z at 2.07. A press
    // lifts it to 0.17, and it settles back to 0.07 within 0.5 s.
    Host.Step(0.01f, 3);
    Close(0.07f, Wobble());
    Close(2.07f, button.transform.localScale.z);
    button.SendMessage("OnPress", true);
    Host.Step(0.01f);
    Close(0.17f, Wobble());
    Host.Step(0.01f, 50);
    Close(0.07f, Wobble());
    // Disabling the component puts back the scale that was there before it ran, (2, 2, 2).
    jelly.enabled = false;
    Assert.Equal(new Vector3(2, 2, 2), button.transform.localScale);

    var card = Scenes.Make("Card");
    var face = Scenes.Make("Face", card.transform);
    face.transform.localScale = new Vector3(3, 3, 3);
    // The component is added while the card is inactive, and tweenTarget is set before
    // reactivation. After that the face wobbles and the card keeps scale 1.
    card.SetActive(false);
    var faceJelly = card.AddComponent<UIButtonScaleJelly>();
    faceJelly.tweenTarget = face.transform;
    card.SetActive(true);
    Host.Step(0.01f, 3);
    Assert.Equal(new Vector3(1, 1, 1), card.transform.localScale);
    Close(3.07f, face.transform.localScale.z);
    faceJelly.enabled = false;
    Assert.Equal(new Vector3(3, 3, 3), face.transform.localScale);
  }

  [Fact]
  public void SmallHelpersDoTheirJobs()
  {
    var particles = Scenes.Make("Particles");
    var system = particles.AddComponent<ParticleSystem>();
    particles.AddComponent<ParticleAutoDestroy>();
    Host.Step(0.1f, 3);
    Assert.False(particles == null);
    system.Stop();
    Host.Step();
    Assert.True(particles == null);

    var v = new Vector3(-1, 2, -3);
    // Abs returns a new vector of absolute values and leaves v unchanged.
    Assert.Equal((new Vector3(1, 2, 3), new Vector3(-1, 2, -3)), (v.Abs(), v));

    Scenes.Make("ScreenShot").AddComponent<ScreenShot>();
    Host.Step();
    Assert.Null(Application.lastScreenshot);
    // The file name is day, hour, minute and second with no padding. Names from the times both
    // before and after the key press are accepted, in case the clock ticks between them.
    var before = DateTime.Now;
    Host.KeyUp(KeyCode.F4);
    Host.Step();
    var after = DateTime.Now;
    var names = new[] { before, after }.Select(t => $"{t.Day}{t.Hour}{t.Minute}{t.Second}.png");
    Assert.Contains(names, Application.lastScreenshot.EndsWith);
  }

  [Fact]
  public void CombineMeshJoinsChildMeshesInItsOwnSpace()
  {
    var root = Scenes.Make("Root");
    root.transform.position = new Vector3(0, 0, 5);
    root.transform.localScale = new Vector3(2, 2, 2);
    root.AddComponent<MeshCollider>();
    var parts = new[] { new Vector3(1, 0, 0), new Vector3(0, 2, 0) };
    foreach (var p in parts)
    {
      var part = Scenes.Make("Part", root.transform);
      part.transform.localPosition = p;
      part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up }, triangles = new[] { 0, 1, 1 } };
    }
    root.AddComponent<CombineMesh>();
    Host.Step();
    var mesh = root.GetComponent<MeshFilter>().mesh;
    // The expected vertices are each part's (0, 0, 0) and (0, 1, 0) moved by its local position,
    // with nothing from the root's z 5 or scale 2. The second mesh's indices are shifted by the
    // first mesh's 2 vertices, so {0, 1, 1} becomes {2, 3, 3}.
    Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 2, 0), new Vector3(0, 3, 0) }, mesh.vertices);
    Assert.Equal(new[] { 0, 1, 1, 2, 3, 3 }, mesh.triangles);
    // The combined mesh also becomes the collider's mesh, the root stays active, and no child
    // keeps a MeshFilter.
    Assert.Same(mesh, root.GetComponent<MeshCollider>().sharedMesh);
    Assert.True(root.activeSelf);
    Assert.All(root.transform.GetComponentsInChildren<MeshFilter>(), f => Assert.Same(root, f.gameObject));
  }

  [Fact]
  public void SortingLayerReachesEveryRendererBelow()
  {
    var root = Scenes.Make("Root");
    var first = Scenes.Make("A", root.transform).AddComponent<MeshRenderer>();
    var sorting = root.AddComponent<SetSortingLayer>();
    (sorting.sortingLayerName, sorting.sortingOrder) = ("Front", 3);
    Host.Step();
    Assert.Equal(("Front", 3), (first.sortingLayerName, first.sortingOrder));
    // A renderer added two levels down after the first build gets the layer only once ForceBuild
    // runs again.
    var later = Scenes.Make("B", first.transform).AddComponent<MeshRenderer>();
    sorting.ForceBuild();
    Assert.Equal(("Front", 3), (later.sortingLayerName, later.sortingOrder));
  }

  [Fact]
  public void PointerMovesToTheHitWithinTenUnits()
  {
    Scenes.Make("Camera", null, "MainCamera").AddComponent<Camera>();
    var pointer = Scenes.Make("Pointer").AddComponent<ObjectPointer>();
    var testing = Scenes.Make("testing", pointer.transform).transform;
    var far = Scenes.Make("Far").AddComponent<BoxCollider>();
    // A box at z 12 is beyond the ten-unit reach, so testing stays at the origin. A box at z 5
    // then moves it to 4.5, short of that box's centre.
    far.transform.position = new Vector3(0, 0, 12);
    Host.Step();
    Assert.Equal(Vector3.zero, testing.position);
    var near = Scenes.Make("Near").AddComponent<BoxCollider>();
    near.transform.position = new Vector3(0, 0, 5);
    Host.Step();
    Close(new Vector3(0, 0, 4.5f), testing.position);
  }
}
