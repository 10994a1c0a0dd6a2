/*
 * Keeps project-wide color, brightness, texture and sun settings in one singleton scriptable asset
 * and pushes them to three master materials and to global shader state. Each inspector-exposed
 * setter stores its value and calls UpdateMaterials. UpdateMaterials loads the cached materials
 * from Resources on first use, then assigns the shader and render queue.
 * RefreshGlobalShaderKeywords is a separate call that publishes keywords, textures, sun direction
 * and brightness globally. It reads the stored sun direction, which UpdateMaterial refreshes only
 * while the scene named "Ingame" is active. GetMaterial hands out the cached materials by purpose.
 */
using System;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace _WildCity
{
    public class MaterialSettings : THUtils.ScriptableSingleton<MaterialSettings>
    {
        public enum ColorType
        {
            UseMasterTextur,
            PrebakeVertexColor
        }

        public enum ShaderType
        {
            Shadow,
            NoShadow
        }

        /// <summary>
        /// Backing fields are hidden so the inspector shows only the properties, whose setters also
        /// refresh the materials.
        /// </summary>
        [HideInInspector] [SerializeField] private Color _sunColor;

        [HideInInspector] [SerializeField] private Color _normalColor;

        [HideInInspector] [SerializeField] private Color _shadowColor;

        [HideInInspector] [SerializeField] private float _sunBrightness;

        [HideInInspector] [SerializeField] private float _normalBrightness;

        [HideInInspector] [SerializeField] private float _shadowBrightness;

        [SerializeField] [HideInInspector]
        private Texture2D _masterTexture;

        [HideInInspector] [SerializeField] private ColorType _colorType;

        [HideInInspector] [SerializeField] private string _defaultData;

        /// <summary>
        /// Assigning through this property, unlike writing the field directly, reruns
        /// UpdateMaterials on all three master materials.
        /// </summary>
        [Inspect]
        private Color SunColor
        {
            get { return _sunColor; }
            set
            {
                _sunColor = value;
                UpdateMaterials();
            }
        }

        [Inspect]
        private Color NormalColor
        {
            get { return _normalColor; }
            set
            {
                _normalColor = value;
                UpdateMaterials();
            }
        }

        [Inspect]
        private Color ShadowColor
        {
            get { return _shadowColor; }
            set
            {
                _shadowColor = value;
                UpdateMaterials();
            }
        }

        [Inspect]
        private float SunBrightness
        {
            get { return _sunBrightness; }
            set
            {
                _sunBrightness = value;
                UpdateMaterials();
            }
        }

        [Inspect]
        private float NormalBrightness
        {
            get { return _normalBrightness; }
            set
            {
                _normalBrightness = value;
                UpdateMaterials();
            }
        }

        [Inspect]
        private float ShadowBrightness
        {
            get { return _shadowBrightness; }
            set
            {
                _shadowBrightness = value;
                UpdateMaterials();
            }
        }

        [Inspect]
        public Texture2D MasterTexture
        {
            get { return _masterTexture; }
            set
            {
                _masterTexture = value;
                UpdateMaterials();
            }
        }

        [Inspect]
        public ColorType UsedColorType
        {
            get { return _colorType; }
            set
            {
                // The new type is applied only when AskReimportMesh returns true; otherwise the
                // assignment is dropped and _colorType keeps its value.
                if (AskReimportMesh())
                {
                    UpdateColorType(value);
                }
            }
        }

        /// <summary>
        /// These caches are filled on first access by the Master* properties and stay null until
        /// then.
        /// </summary>
        private Material _material;
        private Material _materialDynamicBatch;
        private Material _materialStaticBatch;

        private void UpdateColorType(ColorType colorType)
        {
        }

        private bool AskReimportMesh()
        {
            return false;
        }

        /// <summary>
        /// Evaluated on every access: it returns the first directional light that Light.GetLights
        /// reports for layer 0, or null when there is none.
        /// </summary>
        public Light Sun
        {
            get
            {
                Light[] sunArray = UnityEngine.Light.GetLights(LightType.Directional, 0);
                if (sunArray.Length == 0)
                {
                    return null;
                }
                return sunArray[0];
            }
        }

        /// <summary>
        /// Written by UpdateMaterial and read by RefreshGlobalShaderKeywords, so it carries the
        /// last direction seen in the Ingame scene.
        /// </summary>
        [SerializeField] private Vector3 _sunDirection;

        private Material MasterMaterialStaticBatch
        {
            get
            {
                // Unity's overloaded == also treats a destroyed material as null, so a destroyed
                // cache is reloaded from Resources.
                if (_materialStaticBatch == null)
                {
                    _materialStaticBatch = Resources.Load<Material>("master_staticBatch");
                }
                return _materialStaticBatch;
            }
        }

        private Material MasterMaterialDynamicBatch
        {
            get
            {
                if (_materialDynamicBatch == null)
                {
                    _materialDynamicBatch = Resources.Load<Material>("master_dynamicBatch");
                }
                return _materialDynamicBatch;
            }
        }

        private Material MasterMaterial
        {
            get
            {
                if (_material == null)
                {
                    _material = Resources.Load<Material>("master");
                }
                return _material;
            }
        }

        /// <summary>
        /// True only when UsedColorType is PrebakeVertexColor.
        /// </summary>
        public bool PrebakeVertexColor
        {
            get { return UsedColorType == ColorType.PrebakeVertexColor; }
        }

        private void UpdateMaterials()
        {
            // Each variant gets its own render queue, counting up from 2000: normal 2000, dynamic
            // batch 2001, static batch 2002.
            UpdateMaterial(MasterMaterial, 2000);
            UpdateMaterial(MasterMaterialDynamicBatch, 2001);
            UpdateMaterial(MasterMaterialStaticBatch, 2002);
        }

        private void UpdateMaterial(Material mat, int renderQueue)
        {
            // Without a directional light nothing is touched: the shader, sun direction and render
            // queue all keep their old values.
            if (Sun == null)
            {
                return;
            }
            mat.shader = GetCurrentShader();
            // Outside the Ingame scene _sunDirection keeps its serialized value.
            // TransformDirection(Vector3.back) gives the world-space vector opposite the light's
            // forward axis, pointing back toward the sun.
            if (SceneManager.GetActiveScene().name == "Ingame")
            {
                _sunDirection = Sun.transform.TransformDirection(Vector3.back);
            }
            mat.renderQueue = renderQueue;
        }

        private static bool _needKeywordRefresh = true;

        /// <summary>
        /// Exactly one of the two keywords is enabled. Any value other than UseMasterTextur,
        /// including PrebakeVertexColor, selects Vertex_Color.
        /// </summary>
        public void RefreshGlobalShaderKeywords()
        {
            if (_colorType == ColorType.UseMasterTextur)
            {
                Shader.EnableKeyword("Texture_Color");
                Shader.DisableKeyword("Vertex_Color");
            }
            else
            {
                Shader.DisableKeyword("Texture_Color");
                Shader.EnableKeyword("Vertex_Color");
            }
            // The same master texture is published under both _MainTex and _MasterTexture.
            Shader.SetGlobalTexture("_MainTex", _masterTexture);
            Shader.SetGlobalVector("_sunDirection", _sunDirection);
            Shader.SetGlobalTexture("_MasterTexture", _masterTexture);
            // The brightness floats go out under the names _sunColor, _baseColor and _shadowColor;
            // the stored Color fields are not passed to shaders here.
            Shader.SetGlobalFloat("_sunColor", _sunBrightness);
            Shader.SetGlobalFloat("_baseColor", _normalBrightness);
            Shader.SetGlobalFloat("_shadowColor", _shadowBrightness);
        }

        private Shader GetCurrentShader()
        {           
            // Shader.Find returns null when no shader named Master is available, and that null is
            // then assigned to each material.
            return Shader.Find("Master");
        }

        public enum MaterialPurpose
        {
            Normal,
            DynamicBatch,
            StaticBatch
        }

        /// <summary>
        /// Maps each purpose to its lazily loaded material, so repeated calls return the same
        /// cached instance. Values outside the enum throw ArgumentOutOfRangeException.
        /// </summary>
        public Material GetMaterial(MaterialPurpose materialPurpose)
        {
            switch (materialPurpose)
            {
                case MaterialPurpose.Normal:
                    return MasterMaterial;
                case MaterialPurpose.DynamicBatch:
                    return MasterMaterialDynamicBatch;
                case MaterialPurpose.StaticBatch:
                    return MasterMaterialStaticBatch;
                default:
                    throw new ArgumentOutOfRangeException("materialPurpose", materialPurpose, null);
            }
        }
    }
}
