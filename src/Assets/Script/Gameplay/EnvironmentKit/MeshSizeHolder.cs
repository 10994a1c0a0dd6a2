/*
 * A scriptable singleton asset that stores per-mesh sizes keyed by mesh name. GetSize returns the
 * stored size, or Point.One for a null or unlisted mesh. SetCustomSize adds a new entry or
 * overwrites an existing one. Because the key is the name, different meshes with the same name
 * share one entry.
 */
using System;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Rendering;
using Object = System.Object;

namespace _WildCity.Data
{
    public class MeshSizeHolder : THUtils.ScriptableSingleton<MeshSizeHolder>
    {
        [Serializable]
        private class SizeDictionary : UDictionary<string, Map.Point> { }
        [SerializeField]
        private SizeDictionary _sizeDictionary = new SizeDictionary();

        public Map.Point GetSize(Mesh mesh)
        {
            if (mesh == null)
            {
                return Map.Point.One;
            }

            if (_sizeDictionary.TryGetValue(mesh.name, out Map.Point size))
            {
                return size;
            }
            return Map.Point.One;
        }

        public void SetCustomSize(Mesh mesh, Map.Point size)
        {
            // An existing name is overwritten rather than added, which avoids a duplicate-key
            // error from Add.
            if (_sizeDictionary.ContainsKey(mesh.name))
            {
                _sizeDictionary[mesh.name] = size;
            }
            else
            {
                _sizeDictionary.Add(mesh.name, size);
            }
        }
    }
}
