/*
 * Serializable description of one graphics section: its size, whether it lies on a curve, its type
 * and an ordered list of components. GetMeshes asks every component in turn for placements,
 * sharing one occupation map so cells claimed by earlier components are seen by later ones.
 */
using System;
using System.Collections.Generic;
using _WildCity.Map;
using _WildCity.Procedual.GraphicsSections;
using UnityEngine;

namespace _WildCity.Procedual.GraphicsSections
{
    [Serializable]
    public class GraphicsSection
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private int _length;

        [SerializeField]
        private int _width;

        [SerializeField]
        private bool _isCurve;
        [SerializeField]
        private GraphicSectionType _sectionType;
        [SerializeField]
        private List<GraphicsSectionComponent> _components;

        /// <summary>
        /// Leaves _components null, so the list must be filled by deserialization or SetComponents
        /// before GetMeshes.
        /// </summary>
        public GraphicsSection()
        {

        }

        public GraphicsSection(string name, int length, int width, bool isCurve, GraphicSectionType sectionType)
        {
            _name = name;
            _length = length;
            _width = width;
            _isCurve = isCurve;
            _sectionType = sectionType;
            _components = new List<GraphicsSectionComponent>();
        }

        public bool IsCurve
        {
            get { return _isCurve; }
        }

        public int Length
        {
            get { return _length; }
        }

        public GraphicSectionType SectionType
        {
            get { return _sectionType; }
        }

        public int Width
        {
            get { return _width; }
        }

        public void SetName(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// A fresh map per call means each call starts with every cell free; mirror is passed
        /// through to every component.
        /// </summary>
        public List<MeshPositionHolder> GetMeshes(bool mirror)
        {
            var meshes = new List<MeshPositionHolder>();
            var occupation = new OccupationMap(_length, Width);
            for (int i = 0; i < _components.Count; i++)
            {
                GraphicsSectionComponent component = _components[i];
                meshes.AddRange(component.GetMeshPlacements(_length, Width, occupation, _sectionType, _isCurve, mirror));
            }
            return meshes;
        }

        /// <summary>
        /// Stores the given list itself, so later changes to that list show up here.
        /// </summary>
        internal void SetComponents(List<GraphicsSectionComponent> graphicsSectionComponents)
        {
            _components = graphicsSectionComponents;
        }
    }
}
