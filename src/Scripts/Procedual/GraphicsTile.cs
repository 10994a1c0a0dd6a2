/*
 * Graphics tile types; a mesh tile only wraps one mesh, fixed at construction.
 */
using AdvancedInspector;
using _WildCity.Map;
using UnityEngine;

namespace _WildCity.Procedual
{
    public abstract class GraphicsTile
    {
    }

    public class MeshTile : GraphicsTile
    {
        public readonly Mesh Mesh;

        public MeshTile(Mesh mesh)
        {
            Mesh = mesh;
        }
    }
}
