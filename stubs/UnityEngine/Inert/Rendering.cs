// Stands in for Unity's rendering types: Renderer (and MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer, LineRenderer), Material, MaterialPropertyBlock, Shader, Mesh, Sprite, Texture,
// Texture2D, RenderTexture, Graphics, Gizmos and UnityEngine.Sprites.DataUtility. Nothing is drawn
// headless; materials keep the properties set on them, renderers always have a material (reading
// `material` gives the renderer its own copy, as in Unity), and a renderer's bounds are an empty
// box at its transform.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>A shader, known only by name; property names map to stable ids.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        public Shader()
        {
        }

        /// <summary>The same name always gives the same id within a run.</summary>
        public static int PropertyToID(string name)
        {
            lock (Ids)
            {
                int id;
                if (!Ids.TryGetValue(name ?? string.Empty, out id))
                {
                    id = Ids.Count + 1;
                    Ids[name ?? string.Empty] = id;
                }
                return id;
            }
        }

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    /// <summary>A material: a bag of named colours, floats, vectors and textures.</summary>
    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        private Dictionary<int, object> _props;
        private Material _propsOwner;

        public Material()
        {
        }

        /// <summary>A copy of the source's properties.</summary>
        public Material(Material source)
        {
            if ((object)source != null)
            {
                _props = new Dictionary<int, object>(source.Props());
                _propsOwner = this;
                name = source.name;
            }
        }

        public Color color
        {
            get { return Get(ColorId, Color.white); }
            set { Props()[ColorId] = value; }
        }

        public Texture mainTexture
        {
            get { return Get<Texture>(MainTexId, null); }
            set { Props()[MainTexId] = value; }
        }

        public bool enableInstancing { get; set; }

        public void SetFloat(string name, float value) { Props()[Shader.PropertyToID(name)] = value; }
        public void SetColor(string name, Color value) { Props()[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { Props()[nameID] = value; }
        public void SetVector(string name, Vector4 value) { Props()[Shader.PropertyToID(name)] = value; }
        public void SetTextureOffset(string name, Vector2 value) { Props()[-Shader.PropertyToID(name)] = value; }

        /// <summary>The colour set under that id; black with zero alpha when none was set (as Unity).</summary>
        public Color GetColor(int nameID)
        {
            return Get(nameID, nameID == ColorId ? Color.white : default(Color));
        }

        private T Get<T>(int id, T fallback)
        {
            object value;
            return Props().TryGetValue(id, out value) && value is T ? (T)value : fallback;
        }

        // A copy made by Instantiate gets its own properties rather than sharing the original's.
        private Dictionary<int, object> Props()
        {
            if (_props == null || !ReferenceEquals(_propsOwner, this))
            {
                _props = _props == null ? new Dictionary<int, object>() : new Dictionary<int, object>(_props);
                _propsOwner = this;
            }
            return _props;
        }
    }

    /// <summary>Per-renderer property overrides; kept, not drawn.</summary>
    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public MaterialPropertyBlock()
        {
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }
    }

    /// <summary>Base of the renderers.</summary>
    public class Renderer : Component
    {
        // The materials this renderer made for itself (kept outside the object, so a copy made by
        // Instantiate owns none of them and makes its own on first read, as in Unity).
        private static readonly ConditionalWeakTable<Renderer, HashSet<Material>> Instanced = new ConditionalWeakTable<Renderer, HashSet<Material>>();

        private Material[] _shared;
        private Renderer _sharedOwner;

        public Renderer()
        {
            enabled = true;
        }

        public bool enabled { get; set; }

        /// <summary>An empty box at the renderer's position.</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>The first shared material; a blank one when none was given.</summary>
        public Material sharedMaterial
        {
            get { return Shared()[0]; }
            set
            {
                Material[] copy = (Material[])Shared().Clone();
                copy[0] = value;
                _shared = copy;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared().Clone(); }
            set
            {
                _shared = value != null && value.Length > 0 ? (Material[])value.Clone() : null;
                _sharedOwner = this;
            }
        }

        /// <summary>The renderer's own copy of its first material, made on first read as in Unity.</summary>
        public Material material
        {
            get
            {
                Material[] shared = Shared();
                shared[0] = Own(shared[0]);
                return shared[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>The renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get
            {
                Material[] shared = Shared();
                for (int i = 0; i < shared.Length; i++)
                {
                    shared[i] = Own(shared[i]);
                }
                return (Material[])shared.Clone();
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }

        // The material array, this renderer's own (a copy made by Instantiate stops sharing the
        // original's), never empty and without null entries.
        private Material[] Shared()
        {
            if (_shared == null || !ReferenceEquals(_sharedOwner, this))
            {
                _shared = _shared == null ? new Material[] { new Material() } : (Material[])_shared.Clone();
                _sharedOwner = this;
            }
            for (int i = 0; i < _shared.Length; i++)
            {
                if ((object)_shared[i] == null)
                {
                    _shared[i] = new Material();
                }
            }
            return _shared;
        }

        private Material Own(Material m)
        {
            HashSet<Material> own = Instanced.GetOrCreateValue(this);
            if (own.Contains(m))
            {
                return m;
            }
            Material copy = new Material(m);
            own.Add(copy);
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
        public MeshRenderer()
        {
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public SkinnedMeshRenderer()
        {
        }

        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer()
        {
        }

        public Sprite sprite { get; set; }
    }

    /// <summary>A line drawn through points; the points and widths are kept.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public LineRenderer()
        {
        }

        public float startWidth { get; set; }

        public float endWidth { get; set; }

        public int positionCount
        {
            get { return _positions.Length; }
            set
            {
                Vector3[] resized = new Vector3[value < 0 ? 0 : value];
                System.Array.Copy(_positions, resized, System.Math.Min(_positions.Length, resized.Length));
                _positions = resized;
            }
        }

        /// <summary>Sets the first positionCount points from the array.</summary>
        public void SetPositions(Vector3[] positions)
        {
            Vector3[] copy = (Vector3[])_positions.Clone();
            System.Array.Copy(positions, copy, System.Math.Min(positions.Length, copy.Length));
            _positions = copy;
        }
    }

    public class Mesh : Object
    {
        public Mesh()
        {
        }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
        }
    }

    public class Texture : Object
    {
        public Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>The sprite's inner UV rectangle; a blank sprite covers its whole texture.</summary>
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            return new Vector4(0f, 0f, 1f, 1f);
        }
    }
}
