/*
 * Adds an extension that returns a copy of a vector with each component made non-negative; Vector3
 * is a struct, so the caller's value is unchanged.
 */
using UnityEngine;

public static class Extends
{
  public static Vector3 Abs(this Vector3 a)
  {
    a.x = Mathf.Abs(a.x);
    a.y = Mathf.Abs(a.y);
    a.z = Mathf.Abs(a.z);
    return a;
  }
}
