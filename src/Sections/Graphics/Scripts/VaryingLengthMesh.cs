using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

/// <summary>
/// Mesh that mesh has alot of sections with same tile. Longer ones use uv magic to place that mesh compined with a signle mesh end bit.
/// </summary>
public class VaryingLengthMesh : ScriptableObject
{
    [SerializeField] private Mesh _mesh;
    [SerializeField] private Mesh _endMesh;
    [SerializeField] private bool _isHorizontalLane;
    [SerializeField] private float _rotationOffset;

    /// <summary>
    /// The length range is only shown for non-horizontal lanes, which are the only ones that use
    /// it.
    /// </summary>
    [Inspect("IsNotHorizontalLane")]
    [SerializeField]
    [RangeValue(1, 20)]
    private AdvancedInspector.RangeInt _lengthRange = new AdvancedInspector.RangeInt(1, 5);

    [SerializeField]
    private List<Mesh> _builtMeshes = new List<Mesh>();

    /// <summary>
    /// Built meshes are indexed by length minus the range minimum. With range 1..5, length 3 uses
    /// index 2, and out-of-range lengths are clamped. Horizontal lanes always use the first mesh.
    /// </summary>
    public Mesh GetMesh(int pathLength)
    {
        if (_isHorizontalLane)
        {
            return _builtMeshes[0];
        }

        if (pathLength > _lengthRange.max)
        {
            Debug.Log("Required Mesh Length exeeds setup", this);
            pathLength = _lengthRange.max;
        }

        if (pathLength < _lengthRange.min)
        {
            Debug.Log("Required Mesh Length is too small", this);
            pathLength = _lengthRange.min;
        }

        return _builtMeshes[pathLength - _lengthRange.min];
    }

    private bool IsNotHorizontalLane()
    {
        return !_isHorizontalLane;
    }
}
