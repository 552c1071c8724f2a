// Stand-in for UnityEngine's Shader, Material, Renderer family and MeshFilter: they keep the values they are given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new Shader, even for a name that does not exist, while Unity
        /// returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader();
    }

    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Texture mainTexture { get => textures.TryGetValue("_MainTex", out Texture v) ? v : null; set => SetTexture("_MainTex", value); }

        // Nothing reads the floats back here.
        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] Material m_Instance;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
            }
        }

        // Like Unity: reading makes a copy named "<name> (Instance)" once, and the renderer uses it from then on.
        public Material material
        {
            get
            {
                var shared = sharedMaterial;
                if (shared == null) return null;
                if (m_Instance == null || !ReferenceEquals(shared, m_Instance))
                {
                    m_Instance = new Material(shared) { name = shared.name + " (Instance)" };
                    sharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class MeshFilter : Component { }
}
