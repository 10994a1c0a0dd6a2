/*
 * Component that stores a baked mesh and a child count, decremented each time a child reports
 * being disabled.
 */
using UnityEngine;

public class GraphicsBatchHolder : MonoBehaviour
{
    public int ChildAmount;

    public Mesh BakedMesh;

    public void Setup(int childCount, Mesh bakedMesh)
    {
        ChildAmount = childCount;
        BakedMesh = bakedMesh;
    }

    public void OnDisableChild()
    {
        this.ChildAmount--;
        if (this.ChildAmount <= 0)
        {
        }
    }
}
