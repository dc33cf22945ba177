// Engine stand-in for Unity's asset types. There is no art here: each is a blank object named after its path.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)System.Activator.CreateInstance(typeof(T), true); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D();
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Material : Object
    {
        [System.Serializable]
        struct FloatProperty { public string name; public float value; }

        System.Collections.Generic.List<FloatProperty> _floats = new System.Collections.Generic.List<FloatProperty>();

        public Texture mainTexture { get; set; }

        /// <summary>Keeps a named shader value; a copy of the material (Instantiate, Renderer.material) keeps its own.</summary>
        public void SetFloat(string name, float value)
        {
            int i = _floats.FindIndex(p => p.name == name);
            if (i < 0) _floats.Add(new FloatProperty { name = name, value = value });
            else _floats[i] = new FloatProperty { name = name, value = value };
        }
    }
}
