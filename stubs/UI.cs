// Stands in for the engine's UI, scene and event-system namespaces: just what the scripts call.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Slider : Behaviour
    {
        float current;
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is replaced at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        // No graphic is ever hit: nothing is drawn.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

// Imported by the scripts and never used.
namespace UnityEngine.Analytics
{
    internal static class Unused { }
}

namespace UnityEngine.Advertisements
{
    internal static class Unused { }
}
