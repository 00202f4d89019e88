// Stand-in for Unity's built-in components and services that draw, play or simulate: Camera,
// Light, renderers and meshes, colliders and ray tests, Animator, audio, particles, GL, Graphics,
// Shader, Debug, Gizmos and GUI. Nothing is drawn or played; where a call's value is all a job
// can see, the last one is kept for the host to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public class Camera : Behaviour
  {
    public float nearClipPlane = 0.3f, farClipPlane = 1000, fieldOfView = 60, orthographicSize = 5;
    Matrix4x4? mProjection;

    // The first camera tagged MainCamera.
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.camera;

    // Perspective from the fields until a matrix is set.
    public Matrix4x4 projectionMatrix
    {
      get => mProjection ?? Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, nearClipPlane, farClipPlane);
      set => mProjection = value;
    }

    // Screen pixels from the bottom left; z is the depth in front of the camera.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
      var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      var v = new Vector3(local.x, local.y, -local.z);
      var m = projectionMatrix;
      var w = m[3, 0] * v.x + m[3, 1] * v.y + m[3, 2] * v.z + m[3, 3];
      var ndc = m.MultiplyPoint3x4(v) / w;
      return new Vector3((ndc.x + 1) / 2 * Screen.width, (ndc.y + 1) / 2 * Screen.height, local.z);
    }

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      var m = projectionMatrix;
      var z = -position.z;
      var w = m[3, 2] * z + m[3, 3];
      var x = ((position.x / Screen.width * 2 - 1) * w - m[0, 2] * z - m[0, 3]) / m[0, 0];
      var y = ((position.y / Screen.height * 2 - 1) * w - m[1, 2] * z - m[1, 3]) / m[1, 1];
      return transform.position + transform.rotation * new Vector3(x, y, position.z);
    }
  }

  public class Light : Behaviour
  {
    public float shadowStrength = 1;
  }

  // bounds is set by the host: the world box the renderer covers.
  public class Renderer : Component
  {
    public Bounds bounds;
    public string sortingLayerName = "Default";
    public int sortingOrder;
  }

  public class MeshRenderer : Renderer { }

  public class MeshFilter : Component
  {
    public Mesh sharedMesh;
    public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
  }

  public class Mesh : Object
  {
    public Vector3[] vertices = new Vector3[0];
    public int[] triangles = new int[0];

    // Joins the meshes, each moved by its matrix; instances without a mesh are skipped.
    public void CombineMeshes(CombineInstance[] combine)
    {
      var v = new List<Vector3>();
      var t = new List<int>();
      foreach (var c in combine.Where(c => c.mesh != null))
      {
        t.AddRange(c.mesh.triangles.Select(i => i + v.Count));
        v.AddRange(c.mesh.vertices.Select(c.transform.MultiplyPoint3x4));
      }
      vertices = v.ToArray();
      triangles = t.ToArray();
    }
  }

  public struct CombineInstance
  {
    public Mesh mesh;
    public Matrix4x4 transform;
  }

  // A collider without a size: ray tests pass through it.
  public class Collider : Component
  {
    public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
  }

  // An axis-aligned box: center is an offset from the position, size is scaled by the object.
  public class BoxCollider : Collider
  {
    public Vector3 center, size = Vector3.one;
    public override Bounds bounds => new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale));
  }

  public class MeshCollider : Collider
  {
    public Mesh sharedMesh;
  }

  public class CharacterController : Collider
  {
    public void SimpleMove(Vector3 speed) => transform.position += speed * Time.deltaTime;
  }

  public static class Physics
  {
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
      Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity);

    public static bool Linecast(Vector3 start, Vector3 end) =>
      Raycast(new Ray(start, end - start), out _, (end - start).magnitude);

    // The nearest active collider whose box the ray enters within maxDistance; a ray that starts
    // inside a box does not hit it, and a collider without a size is never hit.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
      hitInfo = default;
      var found = false;
      foreach (var c in Host.Live<Collider>())
      {
        var b = c.bounds;
        if (b.extents.sqrMagnitude == 0) continue;
        float near = float.NegativeInfinity, far = float.PositiveInfinity;
        for (var i = 0; i < 3; i++)
        {
          float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
          if (Math.Abs(d) < 1e-7f)
          {
            if (o < lo || o > hi) far = float.NegativeInfinity;
            continue;
          }
          float t1 = (lo - o) / d, t2 = (hi - o) / d;
          near = Math.Max(near, Math.Min(t1, t2));
          far = Math.Min(far, Math.Max(t1, t2));
        }
        if (near > far || near <= 0 || near > maxDistance || (found && near >= hitInfo.distance)) continue;
        found = true;
        hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
      }
      return found;
    }

    static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
  }

  // parameters keeps each value set; a trigger is kept as true.
  public class Animator : Behaviour
  {
    public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetTrigger(string name) => parameters[name] = true;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public void SetInteger(string name, int value) => parameters[name] = value;
  }

  public class AudioClip : Object { }

  public class AudioSource : Behaviour
  {
    // Kept for the host: the last one-shot.
    public static AudioClip lastClip;
    public static Vector3 lastPosition;
    public static float lastVolume;

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
    {
      lastClip = clip;
      lastPosition = position;
      lastVolume = volume;
    }
  }

  // Alive until the host stops it.
  public class ParticleSystem : Component
  {
    bool mStopped;
    public bool IsAlive() => !mStopped;
    public void Stop() => mStopped = true;
  }

  public class Texture2D : Object
  {
    public readonly int width, height;
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
  }

  public class Material : Object
  {
    public bool SetPass(int pass) => true;
  }

  public static class Shader
  {
    // Kept for the host: every global float set.
    public static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
    public static void SetGlobalFloat(string name, float value) => globalFloats[name] = value;
  }

  public static class Graphics
  {
    // Kept for the host: the last texture drawn and where.
    public static Rect lastRect;
    public static Texture2D lastTexture;
    public static void DrawTexture(Rect screenRect, Texture2D texture)
    {
      lastRect = screenRect;
      lastTexture = texture;
    }
  }

  public static class GL
  {
    public const int TRIANGLE_STRIP = 5;
    // Kept for the host: the last colour given, the vertices of the last shape and its frame.
    public static Color lastColor;
    public static List<Vector3> lastVertices = new List<Vector3>();
    public static int lastFrame = -1;
    static List<Vector3> gVertices = new List<Vector3>();

    public static void PushMatrix() { }
    public static void PopMatrix() { }
    public static void LoadPixelMatrix() { }
    public static void LoadOrtho() { }
    public static void Begin(int mode) => gVertices = new List<Vector3>();
    public static void Color(Color c) => lastColor = c;
    public static void Vertex3(float x, float y, float z) => gVertices.Add(new Vector3(x, y, z));
    public static void End()
    {
      lastVertices = gVertices;
      lastFrame = Host.frame;
    }
  }

  public static class Debug
  {
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
    public static void DrawRay(Vector3 start, Vector3 dir) { }
  }

  public static class Gizmos
  {
    public static Color color;
    public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    public static void DrawLine(Vector3 from, Vector3 to) { }
  }

  public static class GUI
  {
    // True in the frame the host presses the button with this label.
    public static bool Button(Rect position, string text) => Host.buttons.Contains(text);
  }
}
