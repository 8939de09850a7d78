// A stand-in for the Unity engine's UI (it can't run here): images keep their colour, nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        internal override string Drawn() => "colour " + color;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
