/*
 * Scene component that holds an editable graphics section and previews it in the editor. Its gizmo
 * draws the section's footprint and curve markers. It then draws ten generated variants side by
 * side with immediate-mode mesh drawing, reseeding Unity's random generator before each one so the
 * variants differ.
 */
using AdvancedInspector;
using UnityEngine;
using _WildCity.Map;

namespace _WildCity.Procedual.GraphicsSections
{
    using System;

    public class GraphicsSectionBehaviour : MonoBehaviour
    {
        [DisplayAsParent(false)]
        public GraphicsSection GraphicsSection;

        [SerializeField]
        private bool Mirror = false;

        public void Refresh()
        {
        }

        void OnDrawGizmos()
        {
            var length = GraphicsSection.Length;
            var width = GraphicsSection.Width;
            var isCurve = GraphicsSection.IsCurve;
            var sectionType = GraphicsSection.SectionType;
            var spacing = length;

            this.Refresh();
            
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(new Vector3(length * 0.5f - 0.5f, 0, 4.5f) + transform.position, new Vector3(length, 0, 10));
            Gizmos.color = Color.white;
            Gizmos.DrawCube(new Vector3(length * 0.5f - 0.5f, 0, -1) + transform.position, new Vector3(length, 0, 1));

            if(isCurve && sectionType == GraphicSectionType.Inner)
            {
                // Curve markers are placed from the transform's x alone, so they do not follow the
                // object in y or z.
                Gizmos.DrawCube(new Vector3(length, 0, (width + 1 ) * 0.5f - 1.5f) + (transform.position.x * Vector3.right), new Vector3(1, 0, width + 1));
            }

            if(isCurve && sectionType == GraphicSectionType.Outer)
            {
                // Outer curve sections get 10 extra units between preview copies.
                spacing += 10;
                Gizmos.DrawCube(new Vector3(length - 1, 0, (-width * 0.5f) - 1) + (transform.position.x * Vector3.right), new Vector3(1, 0, width + 1));
            }
            
            // SetPass binds the material used by the DrawMeshNow calls below.
            MaterialSettings.Instance.GetMaterial(MaterialSettings.MaterialPurpose.Normal).SetPass(0);
            var randomize = DateTime.Now.Second;
            // Copy 0 always uses seed 0 as a stable reference; copies 1 to 9 use j plus the
            // current second, so they change as the clock advances.
            for (var j = 0; j < 10; j++)
            {
                if (j > 0)
                {
                    UnityEngine.Random.seed = j + randomize;
                }
                else
                {
                    UnityEngine.Random.seed = 0;
                }
                var meshes = GraphicsSection.GetMeshes(this.Mirror);
                var occupation = new OccupationMap(length, width);
                Gizmos.color = Color.white;
                if (j == 0)
                {
                    for (var i = 0; i < length; i++)
                    {
                        for (var q = 0; q < width; q++)
                        {
                            if (!occupation.IsFree(new Point(i, q), Point.One))
                            {
                                Gizmos.DrawWireCube((Vector3)new Point(i, q) + transform.position, new Vector3(1, 0, 1));
                            }
                        }
                    }
                }

                for (var i = 0; i < meshes.Count; i++)
                {
                    if (meshes[i].Mesh != null)
                    {
                        // Copies sit spacing*j + 2j along x: length 8 without an outer curve puts
                        // copy 3 at 8*3 + 6 = 30.
                        var position = (Vector3)meshes[i].Position + (Vector3.right * (spacing * j + (j * 2))) + meshes[i].Offset;
                        var rotation = Quaternion.Euler(0, (int) meshes[i].Rotation, 0);
                        var scale = meshes[i].Scale;
                        Graphics.DrawMeshNow(meshes[i].Mesh, Matrix4x4.TRS(position + transform.position, rotation, scale));
                    }
                }
            }

        }
    }
}
