/*
 * On Start, puts this TrailRenderer on the Default sorting layer at order 99.
 */
using UnityEngine;

public class SetTrailRendererLayer : MonoBehaviour
{
    private TrailRenderer myMeshRenderer;



    void Start()
    {
        if (myMeshRenderer == null)
            myMeshRenderer = GetComponent<TrailRenderer>();

        myMeshRenderer.sortingLayerName = "Default";
        myMeshRenderer.sortingOrder = 99;

    }




}
