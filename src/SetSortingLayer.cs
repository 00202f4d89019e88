/*
 * At Start, applies one sorting layer name and order to every Renderer on this object and its
 * children. ForceBuild can be called again to reapply them, for example after renderers are added.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
	#region Inspaector Variable

	public string		sortingLayerName;
	public int			sortingOrder;

	#endregion

	#region Member Variable

	private Renderer[] 	mRenderer;

	#endregion

	#region Unity Execute

    void Start()
    {
        ForceBuild();
    }

	#endregion

	#region Member Function

	public void ForceBuild()
	{
		mRenderer = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in mRenderer)
		{
			r.sortingLayerName = this.sortingLayerName;
			r.sortingOrder = this.sortingOrder;
		}
	}

	#endregion
}
