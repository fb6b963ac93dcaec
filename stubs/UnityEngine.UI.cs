// Stand-in for Unity's UI (namespace UnityEngine.UI), not the engine's: plain components that hold
// what they show.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value;
    }
}
