// Stand-in for the Unity engine's rendering and audio classes. There is no renderer: these keep the data
// the scripts give them (meshes, lines, text, colours, textures) and draw nothing.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public class Renderer : Component
    {
        private Material[] ownMaterials = { new Material(Shader.Find("Diffuse")) };

        public Material material
        {
            get { return ownMaterials[0]; }
            set { ownMaterials = new[] { value }; }
        }

        public Material[] materials
        {
            get { return ownMaterials; }
            set { ownMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1;
        public float endWidth = 1;

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        // Unity refuses an index past the vertex count with an error and goes on; so does this.
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < positions.Length)
            {
                positions[index] = position;
            }
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] ownVertices = new Vector3[0];

        // As in Unity, vertices come and go as copies.
        public Vector3[] vertices
        {
            get { return (Vector3[])ownVertices.Clone(); }
            set { ownVertices = (Vector3[])value.Clone(); }
        }

        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];

        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh ownMesh;

        // As in Unity, a filter without a (live) mesh makes a new one when asked.
        public Mesh mesh
        {
            get
            {
                if (ownMesh == null)
                {
                    ownMesh = new Mesh();
                }
                return ownMesh;
            }
            set { ownMesh = value; }
        }
    }

    public class Font : Object
    {
    }

    public enum TextAnchor
    {
        MiddleLeft,
        MiddleCenter,
        MiddleRight
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public float characterSize = 1;
        public int fontSize;
        public TextAnchor anchor;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public void Apply()
        {
        }

        // Copies from the active render texture, which nothing draws into: the picture stays blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // Plays nothing; a clip counts as playing for its length of game time.
    public class AudioSource : Component
    {
        private float playStart = float.NegativeInfinity;

        public AudioClip clip;

        public bool isPlaying
        {
            get { return clip != null && Time.time < playStart + clip.length; }
        }

        public void Play()
        {
            playStart = Time.time;
        }

        public void Stop()
        {
            playStart = float.NegativeInfinity;
        }
    }
}
