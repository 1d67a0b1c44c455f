// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems) and TextMesh Pro (TMPro):
// components that hold what the game sets on them (texts, colours, sprites, values); nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight = -1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>Fingers reach the scene: the host's presses of UI buttons are separate commands.</summary>
        public bool IsPointerOverGameObject() => false;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

// Named only in a using by the game's scripts; a namespace of a library needs a type to be seen.
namespace UnityEngine.Events { internal static class UsingOnly { } }
namespace UnityEngine.SocialPlatforms { internal static class UsingOnly { } }
namespace UnityEngine.Purchasing { internal static class UsingOnly { } }
namespace UnityEngine.Purchasing.Security { internal static class UsingOnly { } }
namespace UnityEngine.UI.Extensions { internal static class UsingOnly { } }
namespace Firebase.Analytics { internal static class UsingOnly { } }
namespace DG.Tweening { internal static class UsingOnly { } }
