// Stand-in for the Unity engine, which no registry serves: renderers, meshes, cameras and
// textures keep their settings, but nothing is drawn in 3D.
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// Renders a unit cube mesh, scaled by its transform; each renderer has its own material.
    /// </summary>
    public class Renderer : Component
    {
        public Material material { get; private set; } = new Material();

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        internal override void Copied()
        {
            material = new Material {color = material.color};
        }
    }

    public class Mesh
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                return Engine.Components.OfType<Camera>()
                    .FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
            }
        }
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24, ARGB32
    }

    /// <summary>
    /// Keeps the colour of its first pixel, which is all the game's one-pixel textures hold.
    /// </summary>
    public class Texture2D : Texture
    {
        private Color _pixel = Color.white;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = true)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x == 0 && y == 0) _pixel = color;
        }

        public Color GetPixel(int x, int y)
        {
            return _pixel;
        }

        public void Apply()
        {
        }
    }

    /// <summary>
    /// A texture drawn on the screen under the GUI, at pixelInset around its transform's position.
    /// </summary>
    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }
}
