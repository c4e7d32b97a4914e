// Stand-in for the Unity engine's renderers, sound and UI (UnityEngine.UI): they only hold what is
// set on them. Nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object { }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName = "";
        public int sortingOrder;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// Positions are in world space, as with the engine's default.
    /// </summary>
    public class LineRenderer : Renderer
    {
        List<Vector3> positions = new List<Vector3>();
        public float startWidth;
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value)
                    positions.Add(Vector3.zero);
                positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
