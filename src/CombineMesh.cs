/*
 * Merges every child MeshFilter into one mesh on this object, uses that mesh as the MeshCollider
 * shape, and deactivates the source objects.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CombineMesh : MonoBehaviour
{
  void Start()
  {
    // GetComponentsInChildren also returns this object's own filter, so its mesh is merged and its
    // object is switched off in the loop; SetActive(true) at the end turns it back on.
    var filters = GetComponentsInChildren<MeshFilter>();
    var combine = new CombineInstance[filters.Length];

    for (var i = 0; i < filters.Length; ++i)
    {
      combine[i].mesh = filters[i].sharedMesh;
      // Moves each mesh into this object's local space, so the merged result lines up under this
      // transform.
      combine[i].transform = transform.worldToLocalMatrix * filters[i].transform.localToWorldMatrix;
      filters[i].gameObject.SetActive(false);
    }

    var filter = GetComponent<MeshFilter>();
    var mesh = new Mesh();
    mesh.CombineMeshes(combine);
    filter.mesh = mesh;

    GetComponent<MeshCollider>().sharedMesh = mesh;
    gameObject.SetActive(true);
  }
}
