// Stand-in for Unity's math types (Vector2, Vector3, Quaternion, Matrix4x4, Color, Rect, Bounds,
// Mathf, Random, Ray): the members the scripts call, with Unity's conventions (degrees,
// left-handed axes, Euler angles applied in the order Z, X, Y, column-major matrices).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  public static class Mathf
  {
    public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
    public static float Abs(float f) => Math.Abs(f);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Clamp01(float f) => f < 0 ? 0 : f > 1 ? 1 : f;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
  }

  public static class Random
  {
    /// <summary>
    /// Draws every value from one System.Random built with its default seed, so sequences change
    /// from run to run. The float Range feeds it NextDouble, which stays below 1, so it never
    /// returns max, whereas Unity's float Random.Range can return max.
    /// </summary>
    static readonly System.Random gRandom = new System.Random();
    // Integer range: max is excluded.
    public static int Range(int min, int max) => min >= max ? min : gRandom.Next(min, max);
    // Float range between min and max.
    public static float Range(float min, float max) => min + (float)gRandom.NextDouble() * (max - min);
  }

  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);
    public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public void Scale(Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator *(float f, Vector3 a) => a * f;
    public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
  }

  public struct Quaternion
  {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    static Quaternion AngleAxis(float degrees, Vector3 axis)
    {
      var h = degrees * Mathf.Deg2Rad / 2;
      var s = (float)Math.Sin(h);
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
    }

    // Rotates about z first, then x, then y.
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public Vector3 eulerAngles
    {
      get
      {
        var m = Matrix4x4.Rotate(this);
        float ex, ey, ez;
        if (Math.Abs(m[1, 2]) > 0.99999f)
        {
          ex = m[1, 2] < 0 ? 90 : -90;
          ey = (float)Math.Atan2(-m[2, 0], m[0, 0]) * Mathf.Rad2Deg;
          ez = 0;
        }
        else
        {
          ex = (float)Math.Asin(-m[1, 2]) * Mathf.Rad2Deg;
          ey = (float)Math.Atan2(m[0, 2], m[2, 2]) * Mathf.Rad2Deg;
          ez = (float)Math.Atan2(m[1, 0], m[1, 1]) * Mathf.Rad2Deg;
        }
        return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
      }
    }
    static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      var u = new Vector3(q.x, q.y, q.z);
      var t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
      t = Mathf.Clamp01(t);
      var dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
      if (dot < 0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
      float wa = 1 - t, wb = t;
      if (dot < 0.9995f)
      {
        var theta = Math.Acos(dot);
        var sin = Math.Sin(theta);
        wa = (float)(Math.Sin((1 - t) * theta) / sin);
        wb = (float)(Math.Sin(t * theta) / sin);
      }
      return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
    }

    static Quaternion Normalize(Quaternion q)
    {
      var n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

    // A zero forward gives identity; a forward along up turns forward onto it the short way.
    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
      var f = forward.normalized;
      // A zero forward returns identity here with no message, while Unity's LookRotation also
      // gives identity but logs that the viewing vector is zero.
      if (f.sqrMagnitude == 0) return identity;
      var r = Vector3.Cross(up, f);
      if (r.sqrMagnitude < 1e-8f)
      {
        return AngleAxis(f.y > 0 ? -90 : 90, Vector3.right);
      }
      r = r.normalized;
      var u = Vector3.Cross(f, r);
      float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
      var trace = m00 + m11 + m22;
      if (trace > 0)
      {
        var s = (float)Math.Sqrt(trace + 1) * 2;
        return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
      }
      if (m00 > m11 && m00 > m22)
      {
        var s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
        return new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      }
      if (m11 > m22)
      {
        var s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
        return new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
      }
      var s2 = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
      return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, s2 / 4, (m10 - m01) / s2);
    }
  }

  [InlineArray(16)]
  public struct Floats16 { float mElement; }

  // Column-major: element [row, column] is at index row + column * 4.
  public struct Matrix4x4
  {
    Floats16 m;

    public float this[int i] { get => m[i]; set => m[i] = value; }
    public float this[int row, int column] { get => m[row + column * 4]; set => m[row + column * 4] = value; }

    public static Matrix4x4 identity
    {
      get { var r = new Matrix4x4(); r[0] = r[5] = r[10] = r[15] = 1; return r; }
    }

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
    {
      var r = new Matrix4x4();
      for (var i = 0; i < 4; i++)
        for (var j = 0; j < 4; j++)
          for (var k = 0; k < 4; k++)
            r[i, j] += a[i, k] * b[k, j];
      return r;
    }

    public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
      this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
      this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
      this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);

    public static Matrix4x4 Rotate(Quaternion q)
    {
      var r = identity;
      var c0 = q * Vector3.right; var c1 = q * Vector3.up; var c2 = q * Vector3.forward;
      r[0, 0] = c0.x; r[1, 0] = c0.y; r[2, 0] = c0.z;
      r[0, 1] = c1.x; r[1, 1] = c1.y; r[2, 1] = c1.z;
      r[0, 2] = c2.x; r[1, 2] = c2.y; r[2, 2] = c2.z;
      return r;
    }

    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
    {
      var r = Rotate(q);
      for (var i = 0; i < 3; i++)
      {
        r[i, 0] *= s.x; r[i, 1] *= s.y; r[i, 2] *= s.z;
      }
      r[0, 3] = pos.x; r[1, 3] = pos.y; r[2, 3] = pos.z;
      return r;
    }

    public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float near, float far)
    {
      var r = identity;
      r[0, 0] = 2 / (right - left);
      r[1, 1] = 2 / (top - bottom);
      r[2, 2] = -2 / (far - near);
      r[0, 3] = -(right + left) / (right - left);
      r[1, 3] = -(top + bottom) / (top - bottom);
      r[2, 3] = -(far + near) / (far - near);
      return r;
    }

    public static Matrix4x4 Perspective(float fov, float aspect, float near, float far)
    {
      var r = new Matrix4x4();
      var f = 1 / (float)Math.Tan(fov * Mathf.Deg2Rad / 2);
      r[0, 0] = f / aspect;
      r[1, 1] = f;
      r[2, 2] = (far + near) / (near - far);
      r[2, 3] = 2 * far * near / (near - far);
      r[3, 2] = -1;
      return r;
    }
  }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public static Color clear => new Color(0, 0, 0, 0);
    public static Color black => new Color(0, 0, 0);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public static Color cyan => new Color(0, 1, 1);
    public static Color Lerp(Color x, Color y, float t)
    {
      t = Mathf.Clamp01(t);
      return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
    }
    /// <summary>
    /// Prints each channel with two decimals, e.g. RGBA(1.00, 0.92, 0.02, 1.00) for yellow, while
    /// Unity's Color.ToString prints three, RGBA(1.000, 0.920, 0.016, 1.000).
    /// </summary>
    public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
  }

  public struct Rect
  {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
  }

  public struct Bounds
  {
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
    public void Encapsulate(Bounds b)
    {
      Vector3 lo = Vector3.Min(min, b.min), hi = Vector3.Max(max, b.max);
      center = (lo + hi) * 0.5f;
      extents = (hi - lo) * 0.5f;
    }
  }

  public struct Ray
  {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
  }

  public struct RaycastHit
  {
    public Vector3 point;
    public float distance;
    public Collider collider;
  }
}
