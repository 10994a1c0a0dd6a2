/*
 * Editor helper that, whenever gizmos are drawn, pushes the object's local position as a map Point
 * into its serialized section component.
 */
using UnityEngine;
using _WildCity.Map;

namespace _WildCity.Procedual.GraphicsSections
{
    public class GraphicsSectionMesh :MonoBehaviour
    {
        [SerializeField]
        private GraphicsSectionComponent _component;

        public GraphicsSectionComponent GraphicsComponent
        {
            get { return this._component; }
        }

        void OnDrawGizmos()
        {
            var asMapPosition = new Point(this.transform.localPosition);
            this._component.UpdateBasePosition(asMapPosition);
        }
    }
}
