// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines and the script attributes. It keeps one scene of live
// objects and calls the scripts' messages (Awake, OnEnable, Start, Update, ...) by name, as Unity
// does; Host.cs steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  /// <summary>
  /// An object is live only while it is not destroyed and its root is not a prefab, and
  /// activeInHierarchy follows its parents. AddComponent, SetActive and enabled check both to
  /// decide whether to wake a behaviour or send OnEnable and OnDisable at once, leaving Start and
  /// the per-frame messages to Host. Destroyed objects, and components on them, compare equal to
  /// null.
  /// </summary>
  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
  public enum Space { World, Self }

  public class ExecuteInEditMode : Attribute { }
  public class HideInInspector : Attribute { }
  public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public class RequireComponent : Attribute
  {
    public readonly Type type;
    public RequireComponent(Type type) { this.type = type; }
  }

  public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
  public class WaitForEndOfFrame { }
  public class WaitForFixedUpdate { }

  public sealed class Coroutine
  {
    internal IEnumerator routine;
    internal MonoBehaviour owner;
    internal object wait;
    internal int frame, tick;
    internal double until;
    internal bool done;
  }

  public class Object
  {
    internal bool destroyed;
    public virtual string name { get; set; }

    internal virtual bool isDestroyed => destroyed;
    static bool Alive(Object o) => (object)o != null && !o.isDestroyed;

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
      bool aa = Alive(a), bb = Alive(b);
      return aa && bb ? ReferenceEquals(a, b) : aa == bb;
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => Alive(o);
    public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
    public override int GetHashCode() => base.GetHashCode();

    public static Object Instantiate(Object original) => Host.Clone(original, null, default);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
      Host.Clone(original, position, rotation);

    // The object leaves the scene at the end of the frame.
    public static void Destroy(Object o)
    {
      // Only GameObjects are queued: destroying a component does nothing here, unlike Unity, which
      // removes the component at the end of the frame.
      if (o is GameObject g) Host.pending.Add(g);
    }

    public static T FindObjectOfType<T>() where T : Object => Host.Live<T>().FirstOrDefault();
  }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal bool isPrefab;
    bool mActive = true;
    public string tag = "Untagged";

    public GameObject(string name)
    {
      this.name = name;
      components.Add(new Transform { gameObject = this });
      Host.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public Camera camera => GetComponent<Camera>();
    public Light light => GetComponent<Light>();
    public bool activeSelf => mActive;
    internal bool activeInHierarchy => mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    // In the scene: not destroyed, and not part of a prefab kept out of it.
    internal bool live => !destroyed && (transform.parent == null ? !isPrefab : transform.parent.gameObject.live);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
      {
        if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
      }
      var c = (Component)Activator.CreateInstance(type);
      c.gameObject = this;
      components.Add(c);
      if (c is MonoBehaviour b && live && activeInHierarchy) Host.Wake(b);
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public bool CompareTag(string t) => tag == t;

    public void SetActive(bool value)
    {
      if (mActive == value) return;
      var was = live && activeInHierarchy;
      mActive = value;
      if (live && activeInHierarchy != was) Host.Activate(this, value);
    }

    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

    // Calls every behaviour's method of that name, with the value or, where it takes none, without.
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
      var found = false;
      if (live && activeInHierarchy)
      {
        foreach (var b in components.OfType<MonoBehaviour>().ToArray()) found |= Host.Call(b, methodName, value);
      }
      if (!found && options == SendMessageOptions.RequireReceiver)
      {
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
      }
    }

    public void BroadcastMessage(string methodName, SendMessageOptions options)
    {
      // Each object is sent the message with DontRequireReceiver, and options is only passed down,
      // so nothing is logged even when no object in the tree receives it, unlike Unity with
      // RequireReceiver.
      SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
      foreach (var t in transform.children.ToArray()) t.gameObject.BroadcastMessage(methodName, options);
    }

    /// <summary>
    /// Any string is accepted here and a tag no object has gives null, whereas Unity throws for a
    /// tag that is not defined.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) =>
      Host.objects.FirstOrDefault(g => g.live && g.activeInHierarchy && g.tag == tag);
    public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    internal override bool isDestroyed => gameObject.destroyed;
    public Camera camera => GetComponent<Camera>();
    public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
      gameObject.SendMessage(methodName, value, options);
    public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);

    // Components of this object and its active descendants.
    public T[] GetComponentsInChildren<T>() =>
      Tree(gameObject).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    static IEnumerable<GameObject> Tree(GameObject g) =>
      new[] { g }.Concat(g.transform.children.SelectMany(t => Tree(t.gameObject)));

    internal Component CopyFor(GameObject g)
    {
      var c = (Component)MemberwiseClone();
      c.gameObject = g;
      if (c is MonoBehaviour b) b.awoken = b.started = false;
      return c;
    }
  }

  public class Behaviour : Component
  {
    bool mEnabled = true;
    public bool enabled
    {
      get => mEnabled;
      set
      {
        if (mEnabled == value) return;
        mEnabled = value;
        if (this is MonoBehaviour b && b.awoken && gameObject.live && gameObject.activeInHierarchy)
        {
          Host.Call(b, value ? "OnEnable" : "OnDisable");
        }
      }
    }
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;

    // Runs the routine at once up to its first yield; Host resumes it when that yield is over.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
      var c = new Coroutine { routine = routine, owner = this };
      Host.coroutines.Add(c);
      Host.Resume(c);
      return c;
    }

    public void StopAllCoroutines()
    {
      foreach (var c in Host.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
    }
  }

  public class Transform : Component
  {
    Transform mParent;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    // Setting the parent keeps the world position and rotation.
    public Transform parent
    {
      get => mParent;
      set
      {
        // Unity also keeps the world scale by changing localScale; only position and rotation are
        // kept here.
        var p = position;
        var r = rotation;
        Attach(value);
        position = p;
        rotation = r;
      }
    }

    internal void Attach(Transform p)
    {
      mParent?.children.Remove(this);
      mParent = p;
      p?.children.Add(this);
    }

    internal Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);

    public Vector3 position
    {
      get => mParent == null ? localPosition : mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, localPosition);
      set
      {
        if (mParent == null) { localPosition = value; return; }
        var s = mParent.lossyScale;
        localPosition = Vector3.Scale(Quaternion.Inverse(mParent.rotation) * (value - mParent.position), new Vector3(1 / s.x, 1 / s.y, 1 / s.z));
      }
    }

    public Quaternion rotation
    {
      get => mParent == null ? localRotation : mParent.rotation * localRotation;
      set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
    }

    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * Vector3.right;

    public Matrix4x4 localToWorldMatrix =>
      (mParent == null ? Matrix4x4.identity : mParent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);

    // The inverse of localToWorldMatrix: undoes the translation, then the rotation, then the scale.
    public Matrix4x4 worldToLocalMatrix =>
      Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1 / localScale.x, 1 / localScale.y, 1 / localScale.z)) *
      Matrix4x4.Rotate(Quaternion.Inverse(localRotation)) *
      Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one) *
      (mParent == null ? Matrix4x4.identity : mParent.worldToLocalMatrix);

    /// <summary>
    /// Only a direct child with exactly that name matches, so a path with slashes finds nothing,
    /// unlike Unity, which follows such paths down the hierarchy.
    /// </summary>
    public Transform Find(string n) => children.FirstOrDefault(t => t.name == n);

    public void Translate(Vector3 translation, Space relativeTo) =>
      position += relativeTo == Space.World ? translation : rotation * translation;
  }
}
