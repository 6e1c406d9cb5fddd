/*
 * Puts this object's MeshRenderer on the Default sorting layer at order -100 whenever it is
 * enabled.
 */
using UnityEngine;

public class TextMeshLayer : MonoBehaviour
{
    MeshRenderer myMesh;

    private void OnEnable() 
    {
        if( myMesh == null ) myMesh = GetComponent<MeshRenderer>();

        myMesh.sortingLayerName = "Default";
        myMesh.sortingOrder = -100;
    }
}
